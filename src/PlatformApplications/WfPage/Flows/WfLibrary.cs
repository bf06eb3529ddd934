/*
 * Extension methods that install and remove a flow's runtime configuration: button and data-field
 * settings for each handcraft step, data-set bindings for the flow, and a program-library entry
 * that links to the flow page. Each Install method first calls the matching UnInstall, then
 * creates one record per XML element and saves it with Update, so reinstalling replaces the old
 * records instead of adding to them. DeleteFlowRuntime runs the uninstall steps and finally
 * removes the flow itself, while DeleteFlowDesigntime only clears the runtime ids in the designer
 * XML file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using System.IO;

using JALSALIA.Workflow;

namespace JALSALIA.Extensions.Workflow
{
    using ProgramLibrary = JALSALIA.ProgramLibrary;
    public static class WfLibrary
    {
        /// <summary>
        /// Sequence numbers follow the element order of WfButtonConfigs starting at 0, so three
        /// elements get 0, 1 and 2. Every element needs an id attribute, as does each reference
        /// element below it; a missing one makes Attribute return null and .Value throw, after the
        /// old configs have already been removed.
        /// </summary>
        public static void InstallWfButtonConfig(this HandcraftStep thisStep,
                                                         IEnumerable<XElement> WfButtonConfigs)
        {
            thisStep.UnInstallWfButtonConfig();
            int index = 0;
            foreach (XElement element in WfButtonConfigs)
            {
                WfButtonConfig newWfButtonConfig = WfButtonConfigFactory.Instance().Create();
                newWfButtonConfig.Sequence = index;
                newWfButtonConfig.Step = thisStep;
                newWfButtonConfig.WfButton = WfButtonFactory.Instance().Load(element.Attribute("id").Value);
                // Descendants finds reference elements at any depth under the button element, not
                // only direct children.
                foreach (XElement refElement in element.Descendants("reference"))
                {
                    newWfButtonConfig.References.Add(WfButtonFactory.Instance().Load(refElement.Attribute("id").Value));
                }
                newWfButtonConfig.Update();
                index++;
            }
        }
        /// <summary>
        /// Status and checkstatus must be integer text; Convert.ToInt32 throws FormatException
        /// otherwise, and the cast to the enum types accepts any integer without checking that it
        /// is a defined member.
        /// </summary>
        public static void InstallWfDataFieldConfig(this HandcraftStep thisStep,
                                                            IEnumerable<XElement> WfDataFieldConfigs)
        {
            thisStep.UnInstallWfDataFieldConfig();
            int index = 0;
            foreach (XElement element in WfDataFieldConfigs)
            {
                WfDataFieldConfig newWfDataFieldConfig = WfDataFieldConfigFactory.Instance().Create();
                newWfDataFieldConfig.DataSet = element.Attribute("dataset").Value;
                newWfDataFieldConfig.Field = element.Attribute("field").Value;
                newWfDataFieldConfig.FieldStatus = (FieldStatusType)Convert.ToInt32(element.Attribute("status").Value);
                newWfDataFieldConfig.FieldValidateStatus = (FieldValidateStatusType)Convert.ToInt32(element.Attribute("checkstatus").Value);
                newWfDataFieldConfig.Sequence = index;
                newWfDataFieldConfig.Step = thisStep;
                newWfDataFieldConfig.Update();
                index++;
            }
        }
        /// <summary>
        /// Unlike the step configurations, data sets get no sequence number.
        /// </summary>
        public static void InstallWfDataSet(this Flow thisFlow,
                                                    IEnumerable<XElement> WfDataSets)
        {
            thisFlow.UnInstallWfDataSet();
            foreach (XElement element in WfDataSets)
            {
                WfDataSet newWfDataSet = WfDataSetFactory.Instance().Create();
                newWfDataSet.Connection = element.Attribute("connection").Value;
                newWfDataSet.DataSet = element.Attribute("dataset").Value;
                newWfDataSet.Flow = thisFlow;
                // Only the exact text "0" means not master; "1", "false" or any other value sets
                // IsMaster to true.
                newWfDataSet.IsMaster = element.Attribute("ismaster").Value == "0" ? false : true;
                newWfDataSet.PrimaryKey = element.Attribute("primarykey").Value;
                newWfDataSet.Update();
            }
        }
        /// <summary>
        /// The flow id as a string is the lookup key. With no matching program a new one is
        /// inserted with the root department as manager and a URL carrying the flow id in its query
        /// string; an existing one only has its title and description refreshed from the flow name,
        /// and its other fields stay as they are.
        /// </summary>
        public static void InstallProgramsLibrary(this Flow thisFlow)
        {
            ProgramLibrary.Program program = ProgramLibrary.Instance.GetPrograms().FirstOrDefault(p => p.Code == thisFlow.Id.ToString());
            if (program == null)
            {
                program = new ProgramLibrary.Program();
                program.Code = thisFlow.Id.ToString();
                program.Explain = thisFlow.Name;
                program.FlowSort = string.Empty;
                program.Manager = Members.Instance.GetRootDept().ID.ToString();
                program.ProgramSort = "flow";
                program.Sort = "流程";
                program.Title = thisFlow.Name;
                program.URL = HttpContext.Current.Server.HtmlDecode("/PlatformApplications/WfPage/Default.aspx?flowid=" + thisFlow.Id.ToString());
                ProgramLibrary.Instance.InsertProgram(program);
            }
            else
            {
                program.Explain = thisFlow.Name;
                program.Title = thisFlow.Name;
                ProgramLibrary.Instance.UpdateProgram(program);
            }
        }

        /// <summary>
        /// Removes entries from the end one at a time, calling Remove then Update on each, and
        /// repeats until Count() on the sequence is zero.
        /// </summary>
        public static void UnInstallWfButtonConfig(this HandcraftStep thisStep)
        {
            IEnumerable<WfButtonConfig> wfButtonConfigs = thisStep.GetWfButtonConfigs();
            while (wfButtonConfigs.Count() > 0)
            {
                WfButtonConfig element = wfButtonConfigs.LastOrDefault();
                element.Remove();
                element.Update();
            }
        }
        /// <summary>
        /// Same removal loop as for button configs, applied to data-field configs.
        /// </summary>
        public static void UnInstallWfDataFieldConfig(this HandcraftStep thisStep)
        {
            IEnumerable<WfDataFieldConfig> wfDataFieldConfigs = thisStep.GetWfDataFieldConfigs();
            while (wfDataFieldConfigs.Count() > 0)
            {
                WfDataFieldConfig element = wfDataFieldConfigs.LastOrDefault();
                element.Remove();
                element.Update();
            }
        }
        /// <summary>
        /// Same removal loop, applied to the flow's data sets.
        /// </summary>
        public static void UnInstallWfDataSet(this Flow thisFlow)
        {
            IEnumerable<WfDataSet> wfDataSets = thisFlow.GetWfDataSets();
            while (wfDataSets.Count() > 0)
            {
                WfDataSet element = wfDataSets.LastOrDefault();
                element.Remove();
                element.Update();
            }
        }
        /// <summary>
        /// Does nothing when no program has the flow id as its code.
        /// </summary>
        public static void UninstallProgramsLibrary(this Flow thisFlow)
        {
            ProgramLibrary.Program program = ProgramLibrary.Instance.GetPrograms().FirstOrDefault(p => p.Code == thisFlow.Id.ToString());
            if (program != null)
            {
                ProgramLibrary.Instance.DeleteProgram(program);
            }
        }

        /// <summary>
        /// If the designer file holds a flow whose runtimeid matches this flow, clears runtimeid on
        /// it and on every step beneath it, then rewrites the file under a new flowcontainer root
        /// with version 1.0 holding the other flows followed by this one, so the edited flow moves
        /// to the end of the list.
        /// </summary>
        public static void DeleteFlowDesigntime(this Flow thisFlow)
        {
            string filePath = (Share.IO.GetAbsolutePath(Share.IO.GetDatabaseRelativePath("FlowDesigner")))
                                + "FlowSerializer.xml";
            if (File.Exists(filePath))
            {
                XElement designer = XElement.Load(filePath);
                XElement thisElement = designer.Descendants("flow").FirstOrDefault(p => p.Attribute("runtimeid").Value == thisFlow.Id.ToString());
                if (thisElement != null)
                {
                    foreach (XElement element in thisElement.Descendants("step"))
                    {
                        element.Attribute("runtimeid").Value = string.Empty;
                    }
                    thisElement.Attribute("runtimeid").Value = string.Empty;
                    File.Delete(filePath);
                    XElement newDesigner = new XElement("flowcontainer",
                                                        new XAttribute("version", "1.0"),
                                                        new XElement("flows",
                                                                     designer.Descendants("flow").Where(p => p.Attribute("id").Value != thisElement.Attribute("id").Value),
                                                                     thisElement)
                                    );
                    newDesigner.Save(filePath);
                }
            }
        }
        /// <summary>
        /// Removes the step configurations first, then the data sets, then the program entry, and
        /// the flow itself last; only HandcraftStep steps carry button and field configs, so other
        /// step types are skipped. A null flow is ignored.
        /// </summary>
        public static void DeleteFlowRuntime(this Flow thisFlow)
        {
            if (thisFlow != null)
            {
                foreach (HandcraftStep step in thisFlow.Steps.Where(p => p is HandcraftStep)
                                                .Select(p => (HandcraftStep)p))
                {
                    step.UnInstallWfButtonConfig();
                    step.UnInstallWfDataFieldConfig();
                }
                
                thisFlow.UnInstallWfDataSet();

                thisFlow.UninstallProgramsLibrary();

                // Same Remove then Update pair used for each child record.
                thisFlow.Remove();
                thisFlow.Update();
            }
        }

        /// <summary>
        /// Thin wrappers over the factories, used by the uninstall loops above.
        /// </summary>
        public static IEnumerable<WfDataSet> GetWfDataSets(this Flow thisFlow)
        {
            return WfDataSetFactory.Instance().GetWfDataSets(thisFlow);
        }

        public static IEnumerable<WfButtonConfig> GetWfButtonConfigs(this HandcraftStep thisStep)
        {
            return WfButtonConfigFactory.Instance().GetWfButtonConfigs(thisStep);
        }

        public static IEnumerable<WfDataFieldConfig> GetWfDataFieldConfigs(this HandcraftStep thisStep)
        {
            return WfDataFieldConfigFactory.Instance().GetWfDataFieldConfigs(thisStep);
        }
    }
}
