using System;
using System.Collections.Generic;
using System.IO;
using LanraVia.Db;
using Newtonsoft.Json.Linq;

namespace LanraVia.NetDrop
{
    /// <summary>
    /// What one device drops on another: records (as Selection.ToJson writes them) and files.
    /// As text: {"Sender": name, "Selection": [records], "Files": [{"Name": name, "Data": base64}]}.
    /// </summary>
    public class DropPackage
    {
        public string Sender { get; set; }

        public Selection Selection { get; set; } = new Selection();

        public string ToJson()
        {
            var files = new JArray();
            var records = new Selection();
            foreach (var m in Selection)
            {
                if (m is FileEx file)
                    files.Add(new JObject { ["Name"] = file.Mark.Name ?? Path.GetFileName(file.Mark.Source), ["Data"] = Convert.ToBase64String(File.ReadAllBytes(file.Mark.Source)) });
                else
                    records.Add(m);
            }
            return new JObject { ["Sender"] = Sender, ["Selection"] = JArray.Parse(records.ToJson()), ["Files"] = files }.ToString();
        }

        /// <summary>
        /// The package of the text; its files are written into the folder.
        /// </summary>
        public static DropPackage FromJson(string a_json, string a_folder)
        {
            var json = JObject.Parse(a_json);
            var package = new DropPackage
            {
                Sender = json.Value<string>("Sender"),
                Selection = Selection.FromJson(json["Selection"]?.ToString() ?? "[]")
            };
            foreach (JObject file in (json["Files"] as JArray) ?? new JArray())
            {
                string path = Path.Combine(a_folder, Path.GetFileName(file.Value<string>("Name")));
                File.WriteAllBytes(path, Convert.FromBase64String(file.Value<string>("Data")));
                package.Selection.Add(new FileEx(new FileItem { Name = Path.GetFileName(path), Source = path }, null, null));
            }
            return package;
        }
    }
}
