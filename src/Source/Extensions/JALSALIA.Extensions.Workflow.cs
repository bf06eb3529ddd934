/*
 * Declares two field enums: one for how a field is shown (writable, read-only, hidden, visible)
 * and one for which validation applies, including an Unknown member.
 */
using System.Xml.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using JALSALIA.Extensions;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.Web.Script.Serialization;
using JALSALIA.Dictionary;
using JALSALIA.AppObj;
namespace JALSALIA.Extensions.Workflow
{
    public enum FieldStatusType
    {
        Write,
        ReadOnly,
        Hidden,
        Visable
    }

    public enum FieldValidateStatusType
    {
        NotValidate,
        NotEmptyValidate,
        Validate,
        Unknown
    }
}
