// 替代品：ADO 的 COM 互操作程序集（ADODB）：站点用到的枚举，
// 取值同 ADO 类型库。
namespace ADODB
{
    public enum CursorTypeEnum
    {
        adOpenKeyset = 1,
        adOpenStatic = 3
    }

    public enum LockTypeEnum
    {
        adLockOptimistic = 3
    }

    public enum CommandTypeEnum
    {
        adCmdUnknown = 8
    }

    public enum AffectEnum
    {
        adAffectCurrent = 1
    }

    public enum DataTypeEnum
    {
        adSmallInt = 2,
        adInteger = 3,
        adSingle = 4,
        adDouble = 5,
        adCurrency = 6,
        adDecimal = 14,
        adTinyInt = 16,
        adUnsignedTinyInt = 17,
        adUnsignedSmallInt = 18,
        adUnsignedInt = 19,
        adBigInt = 20,
        adUnsignedBigInt = 21,
        adNumeric = 131
    }
}
