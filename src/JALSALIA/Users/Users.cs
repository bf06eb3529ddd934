namespace JALSALIA.Users
{
    // 用户：引用此命名空间的文件未使用其中的类型
}
