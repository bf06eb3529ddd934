// Stand-in for the ADO Ext. COM interop assembly (ADOX): the data types the site uses, with the values of
// the ADOX type library.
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
