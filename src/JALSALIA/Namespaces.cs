// 站点文件引用、但不取用其中任何类型的框架命名空间。
namespace JALSALIA.WebSite { }
namespace JALSALIA.AppObj { }
