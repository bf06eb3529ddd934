// 替代品：ADO Ext. 的 COM 互操作程序集（ADOX）：站点用到的数据类型，
// 取值同 ADOX 类型库。
namespace ADOX
{
    public enum DataTypeEnum
    {
        adSmallInt = 2,
        adInteger = 3,
        adSingle = 4,
        adDouble = 5,
        adCurrency = 6,
        adDate = 7,
        adBoolean = 11,
        adDecimal = 14,
        adTinyInt = 16,
        adUnsignedTinyInt = 17,
        adUnsignedSmallInt = 18,
        adUnsignedInt = 19,
        adBigInt = 20,
        adUnsignedBigInt = 21,
        adGUID = 72,
        adNumeric = 131,
        adDBDate = 133,
        adDBTime = 134,
        adDBTimeStamp = 135,
        adVarNumeric = 139
    }
}
