/*
 * Keeps compiled calculator assemblies in a static cache, runs them by reflection, and turns a
 * calculator type number plus XML settings into C# source. Compute works under a lock: it loads
 * the model's CodeContent from the database, compiles it through CalculatorCompiler, and stores
 * the assembly by model ID. It then searches that assembly for a Calculator subclass with a
 * Compute(Dictionary<string, object>) method and invokes it. ClearComputeModelAssembly removes an
 * entry so that the next Compute call recompiles. BuildCodeContent emits classes of exactly the
 * shape that Compute searches for, and ComputeTypeList maps the same type numbers to display
 * names.
 */
using JALSALIA.Applications.Evaluation;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Web.UI;
using System.Web;
using JALSALIA.Common;
using JALSALIA.Extensions;
using JALSALIA.Members;
using System.Configuration;
using System.Xml.Linq;

namespace JALSALIA.Applications.Evaluation
{
    /// <summary>
    /// Every member is static, so the class acts as a shared service for the whole application
    /// domain.
    /// </summary>
    public class CalculatorHelper
    {
        /// <summary>
        /// Built on first read of ComputeTypeList and then reused; no lock guards its creation.
        /// </summary>
        private static Dictionary<int, string> _computeTypeList = null;
        /// <summary>
        /// Maps a compute model ID to its compiled assembly. The dictionary is also the lock object
        /// that both ClearComputeModelAssembly and Compute use.
        /// </summary>
        private static Dictionary<Guid, Assembly> _assemblyCacheList = new Dictionary<Guid, Assembly>();

        /// <summary>
        /// The protected constructor stops outside code from creating instances but still lets
        /// subclasses derive from this class.
        /// </summary>
        protected CalculatorHelper() { }

        /// <summary>
        /// 清除缓存
        /// </summary>
        /// <param name="computeModelID">计算器模型id</param>
        /// <returns></returns>
        public static void ClearComputeModelAssembly(Guid computeModelID)
        {
            // Takes the same lock as Compute, so a removal cannot interleave with a lookup or
            // insert that is in progress.
            lock (_assemblyCacheList)
            {
            // Clearing an ID that is not cached does nothing. After a removal, the next Compute
            // call for that ID reads CodeContent from the database again and recompiles it.
            if (_assemblyCacheList.ContainsKey(computeModelID))
            {
                _assemblyCacheList.Remove(computeModelID);
            }
            }
        }

        /// <summary>
        /// 调用计算公式
        /// </summary>
        /// <param name="computeModelID">计算器模型id</param>
        /// <param name="envParams">参数对象</param>
        /// <returns></returns>
        public static double Compute(Guid computeModelID, Dictionary<string, object> envParams)
        {
            // Holds the assembly to run, whether freshly compiled or taken from the cache; after
            // the lock is released, only this local is used.
            Assembly accemblyTemp = null;
            // The whole check, load, compile and store sequence runs under one lock, so callers
            // wait even when they ask for different model IDs, and only one compilation runs at a
            // time.
            lock (_assemblyCacheList)
            {
            // Compiles when the ID is absent or when its stored value is null; otherwise the
            // cached assembly is reused.
            if ((!_assemblyCacheList.ContainsKey(computeModelID)) || (_assemblyCacheList[computeModelID] == null))
            {
                CalculatorCompiler computeCompiler = CalculatorCompiler.Instance();
                E_Value_Compute_Model computeModel=null;

                using (EvaluationDataClassesDataContext DB=new EvaluationDataClassesDataContext())
                {
                    // The model row is only read, so change tracking is turned off for this
                    // context.
                    DB.ObjectTrackingEnabled = false;
                    // Single throws if no row or more than one row has this ID, so an unknown
                    // model ID surfaces as an exception instead of returning 0.
                    computeModel = DB.E_Value_Compute_Model.Where(d => d.ID.Equals(computeModelID)).Single();
                    // Compile may return null; that result is never cached, so a later call tries
                    // the compilation again.
                    accemblyTemp = computeCompiler.Compile(computeModel.CodeContent);
                }
                if (accemblyTemp != null)
                {
                    // ContainsKey can only be true here when the stored value was null, so this
                    // branch replaces that null entry.
                    if (_assemblyCacheList.ContainsKey(computeModelID))
                    {
                        _assemblyCacheList[computeModelID] = accemblyTemp;
                    }
                    else
                    {
                        _assemblyCacheList.Add(computeModelID, accemblyTemp);
                    }
                }
            }
            // Reached without an entry only when compilation returned null; the result is then 0.
            if (!_assemblyCacheList.ContainsKey(computeModelID))
            {
                return 0;
            }
            // Reads the cached assembly. On a fresh compile this is the same object that was just
            // stored.
            accemblyTemp = _assemblyCacheList[computeModelID];
            }
            // Matches by the full name of the direct base type only, so a class that derives from
            // Calculator through an intermediate class is not found. Reflection and invocation run
            // outside the lock.
            foreach (Type item in accemblyTemp.GetTypes().Where(p => p.BaseType != null && p.BaseType.ToString() == "JALSALIA.Applications.Evaluation.Calculator"))
            {
                // GetMethods lists public instance and static methods, including inherited ones;
                // only those named Compute are considered.
                foreach (MethodInfo item1 in item.GetMethods().Where(p => p.Name == "Compute"))
                {
                    // Parameter types are compared by their type name strings rather than by Type
                    // identity.
                    IEnumerable<ParameterInfo> param = item1.GetParameters().Where(p => p.ParameterType.ToString() == typeof(Dictionary<string, object>).ToString());
                    // The first qualifying method is invoked with a one-element argument array, so
                    // it must take exactly that one dictionary parameter.
                    if (param.Count() != 0)
                    {
                        try
                        {
                            // Creates the class by its full name through its parameterless
                            // constructor. The cast unboxes the result, so the method must return
                            // a double.
                            return (double)item1.Invoke(accemblyTemp.CreateInstance(item.ToString()), new object[]{ envParams });
                        }
                        catch (TargetInvocationException ex)
                        {
                            // Rethrows the calculator's own exception in place of the reflection
                            // wrapper, so callers see the error raised inside the generated code.
                            throw ex.InnerException;
                        }
                    }
                }
            }
            // When no Calculator subclass or suitable Compute method exists, the result is 0, the
            // same as a failed compile.
            return 0;
        }

        /// <summary>
        /// Maps calculator type numbers to display names. The keys match the BuildCodeContent cases
        /// except 3, which has no entry here.
        /// </summary>
        public static Dictionary<int, string> ComputeTypeList
        {
            get
            {
                // Filled on first access only; later reads return the same dictionary instance.
                if (_computeTypeList == null)
                {
                    _computeTypeList = new Dictionary<int, string>();
                    _computeTypeList.Add(0, "基本计算器");
                    _computeTypeList.Add(1, "扣分计算器");
                    _computeTypeList.Add(2, "加分计算器");
                    _computeTypeList.Add(4, "带区间计算器");
                    _computeTypeList.Add(6, "常量值计算器");
                    _computeTypeList.Add(5, "带区间子项和计算器");
                    _computeTypeList.Add(7, "无区间子项和计算器");
                    _computeTypeList.Add(8, "月平均值计算器");
                }
                return _computeTypeList;
            }
        }

        /// <summary>
        /// Returns an empty string for any key the list lacks, for example 3 or 9.
        /// </summary>
        public static string GetComputeTypeNameById(int key)
        {
            if (ComputeTypeList.ContainsKey(key))
            {
                return ComputeTypeList[key];
            }
            return "";
        }

        /// <summary>
        /// 根据特定格式（不同计算器类型，计算器参数等信息）生成C#代码
        /// </summary>
        /// <param name="imodelType"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        public static string BuildCodeContent(int imodelType, XElement element)
        {
            // Each template declares a class named MyCalculator_ followed by the first 8
            // characters of a new GUID, so every call gives a different class name. The class
            // derives from Calculator and overrides Compute(Dictionary<string, object>), which is
            // the shape Compute looks for. Values read from element are pasted into the source
            // unchanged, so they must be valid C# expressions (for example fValue "2.5"). A
            // missing child element makes Element return null and the Value read throw.
            string strCodeTemp = string.Empty;
            // A type number without a case leaves the result as an empty string.
            switch (imodelType)
            {
                // Type 0 takes the codeContent text as it stands, so that text must itself declare
                // a Calculator subclass for Compute to find anything.
                case 0:
                    strCodeTemp = element.Element("codeContent").Value;
                    break;
                // Type 1 counts valid ExamineRecord rows for examineObject whose model is
                // examineModelID, or any item sharing its non-blank Code, with TakeDateTime
                // between startDate and endDate inclusive by day. It returns the count negated and
                // multiplied by fValue: 3 records with fValue 2 give -6. The four envParams
                // entries are cast to string when the generated code runs.
                case 1:
                    strCodeTemp = "using System;\n" +
                                  "using System.Configuration;\n" +
                                  "using System.Collections;\n" +
                                  "using System.Collections.Generic;\n" +
                                  "using System.Linq;\n" +
                                  "using System.Data;\n" +
                                  "using System.Data.OleDb;\n" +
                                  "using JALSALIA.Common;\n" +
                                  "using JALSALIA.Extensions;\n" +
                                  "using JALSALIA.Applications.Evaluation;\n" +
                                  "\n" +
                                  "public class MyCalculator_" + Guid.NewGuid().ToString().Substring(0, 8).ToLower() + " : Calculator\n" +
                                  "{\n" +
                                  "    public override double Compute(Dictionary<string, object> envParams)\n" +
                                  "    {\n" +
                                  "        DataView dvTemp = JALSALIA.Extensions.DBCommon.Instance.GetResultViewBySql(\"select isnull(count(*),0) as recCount from ExamineRecord Where ValidFlag=1 and Member='\" + ((string)envParams[\"examineObject\"]).Replace(\"'\", \"''\") + \"' and (Model_ID in (Select ItemID From E_ModelItem tt Where tt.ItemID='\" + ((string)envParams[\"examineModelID\"]).Replace(\"'\", \"''\") + \"' or tt.Code=(Select top 1 Code From E_ModelItem Where ItemID='\" + ((string)envParams[\"examineModelID\"]).Replace(\"'\", \"''\") + \"' and ((Code is not null) and (ltrim(rtrim(Code))<>''))))) and (datediff(day,'\" + ((string)envParams[\"startDate\"]).Replace(\"'\", \"''\") + \"',TakeDateTime)>=0 and datediff(day,TakeDateTime,'\" + ((string)envParams[\"endDate\"]).Replace(\"'\", \"''\") + \"')>=0)\");\n" +
                                  "        return (0 - (int.Parse(dvTemp[0][0].ToString()) * " + element.Element("fValue").Value + "));\n" +
                                  "    }\n" +
                                  "}\n";
                    break;
                // Type 2 runs the same counting query as type 1 without the negation, so 3 records
                // with fValue 2 give 6.
                case 2:
                    strCodeTemp = "using System;\n" +
                                  "using System.Configuration;\n" +
                                  "using System.Collections;\n" +
                                  "using System.Collections.Generic;\n" +
                                  "using System.Linq;\n" +
                                  "using System.Data;\n" +
                                  "using System.Data.OleDb;\n" +
                                  "using JALSALIA.Common;\n" +
                                  "using JALSALIA.Extensions;\n" +
                                  "using JALSALIA.Applications.Evaluation;\n" +
                                  "\n" +
                                  "public class MyCalculator_" + Guid.NewGuid().ToString().Substring(0, 8).ToLower() + " : Calculator\n" +
                                  "{\n" +
                                  "    public override double Compute(Dictionary<string, object> envParams)\n" +
                                  "    {\n" +
                                  "        DataView dvTemp = JALSALIA.Extensions.DBCommon.Instance.GetResultViewBySql(\"select isnull(count(*),0) as recCount from ExamineRecord Where ValidFlag=1 and Member='\" + ((string)envParams[\"examineObject\"]).Replace(\"'\", \"''\") + \"' and (Model_ID in (Select ItemID From E_ModelItem tt Where tt.ItemID='\" + ((string)envParams[\"examineModelID\"]).Replace(\"'\", \"''\") + \"' or tt.Code=(Select top 1 Code From E_ModelItem Where ItemID='\" + ((string)envParams[\"examineModelID\"]).Replace(\"'\", \"''\") + \"' and ((Code is not null) and (ltrim(rtrim(Code))<>''))))) and (datediff(day,'\" + ((string)envParams[\"startDate\"]).Replace(\"'\", \"''\") + \"',TakeDateTime)>=0 and datediff(day,TakeDateTime,'\" + ((string)envParams[\"endDate\"]).Replace(\"'\", \"''\") + \"')>=0)\");\n" +
                                  "        return (int.Parse(dvTemp[0][0].ToString()) * " + element.Element("fValue").Value + ");\n" +
                                  "    }\n" +
                                  "}\n";
                    break;
                // Type 3 produces a calculator that always returns 0.
                case 3:
                    strCodeTemp = "using System;\n" +
                                  "using System.Configuration;\n" +
                                  "using System.Collections;\n" +
                                  "using System.Collections.Generic;\n" +
                                  "using System.Linq;\n" +
                                  "using System.Data;\n" +
                                  "using System.Data.OleDb;\n" +
                                  "using JALSALIA.Common;\n" +
                                  "using JALSALIA.Extensions;\n" +
                                  "using JALSALIA.Applications.Evaluation;\n" +
                                  "\n" +
                                  "public class MyCalculator_" + Guid.NewGuid().ToString().Substring(0, 8).ToLower() + " : Calculator\n" +
                                  "{\n" +
                                  "    public override double Compute(Dictionary<string, object> envParams)\n" +
                                  "    {\n" +
                                  "        return 0;\n" +
                                  "    }\n" +
                                  "}\n";
                    break;
                // Type 4 sums Value from E_Task_Details for taskID and examineModelID as parent,
                // adds maxValue, then clamps the total into minValue..maxValue. With min 0 and max
                // 10: a sum of -4 gives 6, -15 gives -5 and is raised to 0, and 3 gives 13 and is
                // cut to 10.
                case 4:
                    strCodeTemp = "using System;\n" +
                                  "using System.Configuration;\n" +
                                  "using System.Collections;\n" +
                                  "using System.Collections.Generic;\n" +
                                  "using System.Linq;\n" +
                                  "using System.Data;\n" +
                                  "using System.Data.OleDb;\n" +
                                  "using JALSALIA.Common;\n" +
                                  "using JALSALIA.Extensions;\n" +
                                  "using JALSALIA.Applications.Evaluation;\n" +
                                  "\n" +
                                  "public class MyCalculator_" + Guid.NewGuid().ToString().Substring(0, 8).ToLower() + " : Calculator\n" +
                                  "{\n" +
                                  "    public override double Compute(Dictionary<string, object> envParams)\n" +
                                  "    {\n" +
                                  "        DataView dvTemp = JALSALIA.Extensions.DBCommon.Instance.GetResultViewBySql(\"select isnull(sum(isnull([Value],0)),0) as TotalValue From E_Task_Details where Task_ID='\" + (string)envParams[\"taskID\"] + \"' and Parent_Model_ID='\" + (string)envParams[\"examineModelID\"] + \"'\");\n" +
                                  "        double dTotalValue = " + element.Element("maxValue").Value + " + double.Parse(dvTemp[0][0].ToString());\n" +
                                  "        if (dTotalValue < " + element.Element("minValue").Value + ")\n" +
                                  "        {\n" +
                                  "           dTotalValue = " + element.Element("minValue").Value + ";\n" +
                                  "        }\n" +
                                  "        else if (dTotalValue > " + element.Element("maxValue").Value + ")\n" +
                                  "        {\n" +
                                  "           dTotalValue = " + element.Element("maxValue").Value + ";\n" +
                                  "        }\n" +
                                  "        return dTotalValue;\n" +
                                  "    }\n" +
                                  "}\n";
                    break;
                // Type 5 uses the same sum as type 4 without the maxValue offset, then clamps it.
                // With min 0 and max 10: 12 becomes 10, -3 becomes 0, and 7 stays 7.
                case 5:
                    strCodeTemp = "using System;\n" +
                                  "using System.Configuration;\n" +
                                  "using System.Collections;\n" +
                                  "using System.Collections.Generic;\n" +
                                  "using System.Linq;\n" +
                                  "using System.Data;\n" +
                                  "using System.Data.OleDb;\n" +
                                  "using JALSALIA.Common;\n" +
                                  "using JALSALIA.Extensions;\n" +
                                  "using JALSALIA.Applications.Evaluation;\n" +
                                  "\n" +
                                  "public class MyCalculator_" + Guid.NewGuid().ToString().Substring(0, 8).ToLower() + " : Calculator\n" +
                                  "{\n" +
                                  "    public override double Compute(Dictionary<string, object> envParams)\n" +
                                  "    {\n" +
                                  "        DataView dvTemp = JALSALIA.Extensions.DBCommon.Instance.GetResultViewBySql(\"select isnull(sum(isnull([Value],0)),0) as TotalValue From E_Task_Details where Task_ID='\" + (string)envParams[\"taskID\"] + \"' and Parent_Model_ID='\" + (string)envParams[\"examineModelID\"] + \"'\");\n" +
                                  "        double dTotalValue = double.Parse(dvTemp[0][0].ToString());\n" +
                                  "        if (dTotalValue < " + element.Element("minValue").Value + ")\n" +
                                  "        {\n" +
                                  "           dTotalValue = " + element.Element("minValue").Value + ";\n" +
                                  "        }\n" +
                                  "        else if (dTotalValue > " + element.Element("maxValue").Value + ")\n" +
                                  "        {\n" +
                                  "           dTotalValue = " + element.Element("maxValue").Value + ";\n" +
                                  "        }\n" +
                                  "        return dTotalValue;\n" +
                                  "    }\n" +
                                  "}\n";
                    break;
                // Type 6 returns fValue as a constant, so fValue "5" makes the calculator return 5
                // whatever envParams holds.
                case 6:
                    strCodeTemp = "using System;\n" +
                                  "using System.Configuration;\n" +
                                  "using System.Collections;\n" +
                                  "using System.Collections.Generic;\n" +
                                  "using System.Linq;\n" +
                                  "using System.Data;\n" +
                                  "using System.Data.OleDb;\n" +
                                  "using JALSALIA.Common;\n" +
                                  "using JALSALIA.Extensions;\n" +
                                  "using JALSALIA.Applications.Evaluation;\n" +
                                  "\n" +
                                  "public class MyCalculator_" + Guid.NewGuid().ToString().Substring(0, 8).ToLower() + " : Calculator\n" +
                                  "{\n" +
                                  "    public override double Compute(Dictionary<string, object> envParams)\n" +
                                  "    {\n" +
                                  "        return " + element.Element("fValue").Value + ";\n" +
                                  "    }\n" +
                                  "}\n";
                    break;
                // Type 7 returns the same child-value sum as type 5 with no clamping.
                case 7:
                    strCodeTemp = "using System;\n" +
                                  "using System.Configuration;\n" +
                                  "using System.Collections;\n" +
                                  "using System.Collections.Generic;\n" +
                                  "using System.Linq;\n" +
                                  "using System.Data;\n" +
                                  "using System.Data.OleDb;\n" +
                                  "using JALSALIA.Common;\n" +
                                  "using JALSALIA.Extensions;\n" +
                                  "using JALSALIA.Applications.Evaluation;\n" +
                                  "\n" +
                                  "public class MyCalculator_" + Guid.NewGuid().ToString().Substring(0, 8).ToLower() + " : Calculator\n" +
                                  "{\n" +
                                  "    public override double Compute(Dictionary<string, object> envParams)\n" +
                                  "    {\n" +
                                  "        DataView dvTemp = JALSALIA.Extensions.DBCommon.Instance.GetResultViewBySql(\"select isnull(sum(isnull([Value],0)),0) as TotalValue From E_Task_Details where Task_ID='\" + (string)envParams[\"taskID\"] + \"' and Parent_Model_ID='\" + (string)envParams[\"examineModelID\"] + \"'\");\n" +
                                  "        double dTotalValue = double.Parse(dvTemp[0][0].ToString());\n" +
                                  "        return dTotalValue;\n" +
                                  "    }\n" +
                                  "}\n";
                    break;
                // Type 8 embeds the trimmed, lowercased fValue as a string literal. When that is
                // empty, it falls back to the Comment of the examineModelID item, and returns 0 if
                // the Comment is missing or blank. From startDate and endDate it takes characters
                // 0 to 3 and 5 to 6, so "YYYY-MM-DD" becomes the six-character key "YYYYMM". That
                // key is compared with characters 5 to 10 of E_Task.number for numbers starting
                // "1_0_". UNION merges the task R_Value and detail Value rows and drops duplicate
                // values, so 4, 4 and 7 give a sum of 11 over 2 rows, which averages to 5.5. The
                // average is rounded to 2 decimals, and no rows gives 0.
                case 8:
                    strCodeTemp = "using System;\n" +
                                  "using System.Configuration;\n" +
                                  "using System.Collections;\n" +
                                  "using System.Collections.Generic;\n" +
                                  "using System.Linq;\n" +
                                  "using System.Data;\n" +
                                  "using System.Data.OleDb;\n" +
                                  "using JALSALIA.Common;\n" +
                                  "using JALSALIA.Extensions;\n" +
                                  "using JALSALIA.Applications.Evaluation;\n" +
                                  "\n" +
                                  "public class MyCalculator_" + Guid.NewGuid().ToString().Substring(0, 8).ToLower() + " : Calculator\n" +
                                  "{\n" +
                                  "    public override double Compute(Dictionary<string, object> envParams)\n" +
                                  "    {\n" +
                                  "        string strStartDate = (string)envParams[\"startDate\"];\n" +
                                  "        string strEndDate = (string)envParams[\"endDate\"];\n" +
                                  "        string strCode = \"" + element.Element("fValue").Value.Trim().ToLower() + "\";\n" +
                                  "        if (string.IsNullOrEmpty(strCode))\n" +
                                  "        {\n" +
                                  "           DataView dvItem = JALSALIA.Extensions.DBCommon.Instance.GetResultViewBySql(\"select Comment from E_ModelItem where ItemID='\" + (string)envParams[\"examineModelID\"] + \"'\");\n" +
                                  "           if ((dvItem.Count > 0) && (dvItem[0][0] != DBNull.Value) && (!string.IsNullOrEmpty(dvItem[0][0].ToString().Trim())))\n" +
                                  "           {\n" +
                                  "               strCode = dvItem[0][0].ToString().Trim().ToLower();\n" +
                                  "           }\n" +
                                  "           else\n" +
                                  "           {\n" +
                                  "               return 0;\n" +
                                  "           }\n" +
                                  "        }\n" +
                                  "        string strMinDateValue = strStartDate.Substring(0, 4) + strStartDate.Substring(5, 2);\n" +
                                  "        string strMaxDateValue = strEndDate.Substring(0, 4) + strEndDate.Substring(5, 2);\n" +
                                  "        DataView dvTemp = JALSALIA.Extensions.DBCommon.Instance.GetResultViewBySql(\"select isnull(sum(RowValue),0) as TotalValue,count(*) as YfNum from (select R_Value as RowValue from E_Task Where (substring(number,1,4)='1_0_') and ((substring(number,5,6)>='\" + strMinDateValue.Replace(\"'\", \"''\") + \"') and (substring(number,5,6)<='\" + strMaxDateValue.Replace(\"'\", \"''\") + \"')) and (Model_ID in (select ItemID from E_ModelItem where lower(Code)='\" + strCode.Replace(\"'\", \"''\") + \"')) union select [Value] as RowValue from E_Task_Details where (Task_ID in (select ID from E_Task where (substring(number,1,4)='1_0_') and ((substring(number,5,6)>='\" + strMinDateValue.Replace(\"'\", \"''\") + \"') and (substring(number,5,6)<='\" + strMaxDateValue.Replace(\"'\", \"''\") + \"')))) and  (Child_Model_ID in (select ItemID from E_ModelItem where lower(Code)='\" + strCode.Replace(\"'\", \"''\") + \"'))) aa\");\n" +
                                  "        double dTotalValue = 0;\n" +
                                  "        if (int.Parse(dvTemp[0][\"YfNum\"].ToString()) > 0)\n" +
                                  "        {\n" +
                                  "           dTotalValue = Math.Round(double.Parse(dvTemp[0][\"TotalValue\"].ToString()) / double.Parse(dvTemp[0][\"YfNum\"].ToString()),2);\n" +
                                  "        }\n" +
                                  "        return dTotalValue;\n" +
                                  "    }\n" +
                                  "}\n";
                    break;
            }
            // Returns only the source text; nothing here compiles or caches it.
            return strCodeTemp;
        }
    }
}
