/*
 * Declares an item contract exposing a title, an XML data element built from a string parameter
 * and an amount, and an XML list description.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using JALSALIA.Extensions;
using System.Xml.Linq;
using JALSALIA.Extensions.Workflow;
using System.Web;

namespace PlatformManage.HeadPageMagage
{
    public interface IBaseItem
    {
        string Title { get; }
        XElement GetDataElement(string parameter, int amount);
        XElement GetListDescribe();
    }
}
