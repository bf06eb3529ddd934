/*
 * Scheduled job that sends queued HTTP submissions, each described by an XML file in the WebClient
 * data folder. A file's name prefix is its retry interval in minutes, and each failure doubles the
 * prefix. The job disables its own schedule entry once the folder or its queue is empty.
 */
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Basic_JobSchedulers;
using System.IO;

namespace JALSALIA.Net
{
    public class WebClientJob : Job
    {
        public override void Execute(JobExecutionContext context)
        {
            int M = DateTime.Now.Minute;
            string path = global::Share.IO.GetAbsolutePath(global::Share.IO.GetDatabaseRelativePath("WebClient"));
            bool bValid = true;

            if (Directory.Exists(path))
            {
                // The loop takes i as 32, 16, 8, 4, 2 and 1, and runs the files with prefix i when
                // the current minute is divisible by i. For example, at minute 24, the files with
                // prefixes 8, 4, 2 and 1 run, and prefix 1 runs every minute.
                for (int i = 32; i >= 1; i /= 2)
                {
                    if (M % i == 0)
                    {
                        foreach (string file in Directory.GetFiles(path, i + "_*.xml", SearchOption.TopDirectoryOnly))
                        {
                            // guid is the whole file name, including its prefix, such as
                            // "4_<guid>". The attachments folder with the same name is found by
                            // plain concatenation, so path must end with a separator.
                            string guid = Path.GetFileNameWithoutExtension(file);
                            XElement root = XElement.Load(file);
                            WebClient webClient = new WebClient();
                            foreach (XElement element in root.Elements("Headers").Elements("Header"))
                            {
                                webClient.Headers.Add(element.Element("Name").Value, element.Element("Value").Value);
                            }
                            // The Timeout, Url and Exceptions elements are read without a null
                            // check, so each queue file must contain them.
                            webClient.Timeout = int.Parse(root.Element("Timeout").Value);
                            foreach (XElement element in root.Elements("Values").Elements("Value"))
                            {
                                webClient.Values.Add(element.Element("Name").Value, element.Element("Value").Value);
                            }
                            foreach (string f in Directory.GetFiles(path + guid, "*", SearchOption.AllDirectories))
                            {
                                webClient.Files.Add(new FileInfo(f));
                            }
                            try
                            {
                                webClient.Submit(root.Element("Url").Value);
                            }
                            catch (Exception ex)
                            {
                                // On failure, the exception is appended to the file's own
                                // Exceptions element and saved, which builds up a history of
                                // errors in the queue file.
                                root.Element("Exceptions").Add(new XElement("Exception",
                                    new XAttribute("Date", DateTime.Now),
                                    new XElement("Source", new XCData(ex.Source)),
                                    new XElement("StackTrace", new XCData(ex.StackTrace)),
                                    new XElement("Message", new XCData(ex.Message))));
                                root.Save(file);
                                // Prefixes 1 to 16 are doubled and given a new Guid. For example,
                                // a failed "4_x.xml" with folder "4_x" becomes "8_<new guid>.xml"
                                // with folder "8_<new guid>". Prefix 32 is left as it is, so it
                                // keeps retrying every 32 minutes.
                                if (i < 30)
                                {
                                    string strName = (i + i).ToString() + "_" + Guid.NewGuid().ToString();
                                    Directory.Move(path + guid, path + strName);
                                    File.Move(file, path + strName + ".xml");
                                }
                                // Skips the deletion below so that the failed item stays queued.
                                continue;
                            }
                            Directory.Delete(path + guid, true);
                            File.Delete(file);
                        }
                    }
                }
                // Counts all XML files left after this run; if none remain, the job turns itself
                // off.
                if (Directory.GetFiles(path, "*.xml", SearchOption.TopDirectoryOnly).Length == 0)
                {
                    bValid = false;
                }
            }
            else
            {
                bValid = false;
            }
            if (!bValid)
            {
                // Marks only the first active schedule entry of this job type as invalid and saves
                // it.
                JobDetail detail = Basic_JobSchedulers.JobSchedulers.GetJobs().Where(j => j.JobType == typeof(WebClientJob).FullName && j.Valid).FirstOrDefault();
                if (detail != null)
                {
                    detail.Valid = false;
                    Basic_JobSchedulers.JobSchedulers.UpdateJob(detail);
                }
            }
        }
    }
}
