namespace DatasheetManage
{
    /// <summary>
    /// Groups the build parameter names; the enums below pin explicit numeric values instead of
    /// relying on declaration order.
    /// </summary>
    public static class Enumerator
    {
        /// <summary>
        /// 项目XML中的生成参数(属性名)
        /// </summary>
        public enum BuildParam { FldViewTag, FldTagLnkTbl, FldTagLnkFld, FldTagLnkDisplayFld, FldTagLnkOrderByFld, FldTagLnkOrderType, FldTagLnkFilterFld }
    }

    /// <summary>
    /// 键值的传送方式
    /// </summary>
    public enum KeyTransferType { HtmlInputHidden = 2 }

    /// <summary>
    /// 编辑页面的类型(控件的缩进)
    /// </summary>
    public enum TableEditType { TreeEdit = 3 }

    /// <summary>
    /// 级联控件的加载方式
    /// </summary>
    public enum UICtrlNodeLoadType { OnceLoad = 1 }
}
