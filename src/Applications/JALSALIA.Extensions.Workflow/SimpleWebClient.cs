/*
 * Builds a multipart/form-data request body in memory from text fields and file parts, then posts
 * it with WebClient, either synchronously or asynchronously. Each CreateFieldData call encodes one
 * complete part, starting with the delimiter line, and appends it to bytesArray. UploadData or
 * UploadDataAsync then hands the result of JoinBytes, with the closing delimiter added, to a new
 * WebClient. Parts must be added before uploading, and bytesArray is never cleared, so a second
 * upload resends every part added so far.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;

namespace JALSALIA.Extensions.Workflow
{
    public class SimpleWebClient
    {
        /// <summary>
        /// Delimiter line used inside the body: the boundary value after '=' in ContentType,
        /// prefixed with two dashes. Returns null when ContentType is not multipart/form-data.
        /// </summary>
        public string Boundary
        {
            get 
            {
                string[] a, b;
                a = ContentType.Split(';');
                if (a[0].Trim().ToLower() == "multipart/form-data")
                {

                    b = a[1].Split('=');
                    return ("--" + b[1]);
                }
                return null;
            }
        }

        public string ContentType 
        {
            get { return ("multipart/form-data; boundary=---------------------------7d5b915500cee"); }
        }
        

        Encoding encoding = Encoding.UTF8;
        private List<byte[]> bytesArray = new List<byte[]>();

        /// <summary>
        /// 连接byte数组
        /// </summary>
        private byte[] JoinBytes(List<byte[]> byteArrays)
        {
            int startIndex = 0;
            int subIndex = 0;
            string endString = Boundary + "--\r\n";
            byte[] endByte = encoding.GetBytes(endString);
            // Copies the list before adding the closing delimiter, so bytesArray is left unchanged
            // and repeated uploads do not pile up closing lines.
            byteArrays = new List<byte[]>(byteArrays) { endByte };
            // Sums the lengths first so one array can be allocated, then fills it in list order.
            // For example, parts of 10 and 20 bytes plus a 45-byte closing line give a 75-byte
            // body.
            foreach (byte[] bb in byteArrays)
                startIndex += bb.Length;
            byte[] byteAll = new byte[startIndex];
            foreach (byte[] b in byteArrays)
            {
                b.CopyTo(byteAll, subIndex);
                subIndex += b.Length;
            }
            return byteAll;
        }        

        /// <summary>
        /// 上传数据
        /// </summary>
        public byte[] UploadData(Uri uploadUrl)
        {
            WebClient wc = new WebClient();
            // The header carries the same boundary that Boundary and every part use, which is what
            // lets the server split the body.
            wc.Headers.Add("Content-Type", ContentType);
            wc.Headers.Add("TaskErrorProtection", "true");

            // Returns the server's response body as raw bytes; the request is sent on a new
            // WebClient each call.
            return wc.UploadData(uploadUrl, JoinBytes(bytesArray));
        }

        public event UploadDataCompletedEventHandler UploadDataCompleted;

        public void UploadDataAsync(Uri uploadUrl) //异步上传数据
        {
            WebClient wc = new WebClient();
            wc.Headers.Add("Content-Type", ContentType);
            wc.Headers.Add("TaskErrorProtection", "true");
            // Completion is relayed through MyWebClient_UploadDataCompleted to this class's own
            // UploadDataCompleted event, with the internal WebClient as sender.
            wc.UploadDataCompleted += new UploadDataCompletedEventHandler(MyWebClient_UploadDataCompleted);
            wc.UploadDataAsync(uploadUrl, JoinBytes(bytesArray));
        }

        private void MyWebClient_UploadDataCompleted(object sender, UploadDataCompletedEventArgs e)
        {
            if (UploadDataCompleted != null)
            {
                UploadDataCompleted(sender, e);
            }
        }
        
        /// <summary>
        /// 添加键值对(一个字段)
        /// </summary>
        public void CreateFieldData(string fieldName, string fieldValue)
        {
            // A text part is the delimiter line, a Content-Disposition header, a blank line, the
            // value and a closing CRLF.
            string fileFormdataTemplate = Boundary + "\r\nContent-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}\r\n";
            string dataString = string.Format(fileFormdataTemplate, fieldName, fieldValue);
            bytesArray.Add(encoding.GetBytes(dataString));
        }
        
        /// <summary>
        /// 添加字段，这个字段表示一个文件
        /// </summary>
        public void CreateFieldData(string fieldName, string fileName, string contentType, byte[] fileBytes)
        {
            string endStr = "\r\n";

            string fileFormdataTemplate = Boundary + "\r\nContent-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
            string dataString = string.Format(fileFormdataTemplate, fieldName, fileName, contentType);

            byte[] afterName = encoding.GetBytes(dataString);
            byte[] afterAll = encoding.GetBytes(endStr);
            // The header, the raw file bytes (which are not encoded) and the trailing CRLF are
            // packed into one array, so the file stays a single entry in bytesArray. A null
            // fileBytes throws here.
            byte[] fildData = new byte[afterName.Length + fileBytes.Length + afterAll.Length];
            afterName.CopyTo(fildData, 0);
            fileBytes.CopyTo(fildData, afterName.Length);
            afterAll.CopyTo(fildData, afterName.Length + fileBytes.Length);
            bytesArray.Add(fildData);
        }

    }
}
