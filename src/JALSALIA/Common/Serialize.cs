// 框架的序列化命名空间：Public.cs 引用了它，但未用到其中的类型
namespace JALSALIA.Common.Serialize { }
