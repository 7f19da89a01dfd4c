// Stand-in for the CAD program's drawing file-info component: the stand-in's drawing file, JSON.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace CaxaInfoLib
{
    public class Drawing
    {
        public int Version { get; set; }
        public List<Paper> Papers { get; set; } = new List<Paper>();
        public List<string> BomHeader { get; set; } = new List<string>();
        public List<List<string>> Bom { get; set; } = new List<List<string>>();

        /// <summary>
        /// Returns null when the file is missing or is not such a drawing.
        /// </summary>
        public static Drawing Load(string path)
        {
            if (!File.Exists(path))
                return null;
            try
            {
                Drawing drawing = JsonConvert.DeserializeObject<Drawing>(File.ReadAllText(path));
                return drawing == null || drawing.Papers == null || drawing.Papers.Count == 0 ? null : drawing;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public void Save(string path)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
        }
    }

    public class Paper
    {
        /// <summary>Title block fields, in order.</summary>
        public Dictionary<string, string> Header { get; set; } = new Dictionary<string, string>();
        /// <summary>Pictures placed on title block fields: field to picture file path.</summary>
        public Dictionary<string, string> Images { get; set; } = new Dictionary<string, string>();
    }
}
