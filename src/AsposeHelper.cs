/*
 * Fills a Word template: each JSON property replaces its "{name}" placeholder, then the document
 * is saved where the user chooses, keeping the template's extension.
 */
using UnityEngine;
using Aspose.Words;
using Aspose.Words.Replacing;
using System;
using Newtonsoft.Json.Linq;
using System.IO;
public class AsposeHelper : MonoBehaviour
{
    public static void Writer(string json,Action callback=null)
    {
        Document doc =new Document(Global.reportDemoPath);
        JObject o = JObject.Parse(json);
        foreach (var p in o.Properties())
        {
            var key = p.Name;
            var value = p.Value.ToString();
            doc.Range.Replace("{" + key + "}", value ?? "", new FindReplaceOptions());//每个都这样
        }
        // For "report.docx" this gives "docx".
        string ext = Path.GetFileName(Global.reportDemoPath).Split('.')[1];
        string filePath = GarnozoFileController.SaveProject(ext);
        if (!string.IsNullOrEmpty(filePath))
        {
            doc.Save(filePath);
        }
        // Runs even when no path was chosen and nothing was saved.
        if (callback!=null)
            callback();
         
    }
  
}
