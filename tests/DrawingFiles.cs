/*
 * Base for the test classes: each test instance gets its own temp folder, created in the
 * constructor and deleted recursively in Dispose, which xUnit calls after every test. Drawing
 * writes a JSON drawing with Version, Papers, BomHeader and Bom into that folder. Saved and Field
 * read a written file back so tests can check what a job stored. Row builds config rows and node
 * entities from key/value pairs.
 */
using System;
using System.IO;
using Briteza.Base.Object;
using Newtonsoft.Json.Linq;

namespace Briteza.Integration.Caxa2016_x64.Tests
{
    /// <summary>
    /// Writes drawings of the stand-in's JSON format into a temp folder that is removed afterwards.
    /// </summary>
    public abstract class DrawingFiles : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps folders of tests that run at the same time apart.
        /// </summary>
        private readonly string m_strFolder = Path.Combine(Path.GetTempPath(), "exbhelper-tests-" + Guid.NewGuid().ToString("N"));

        protected DrawingFiles()
        {
            Directory.CreateDirectory(m_strFolder);
        }

        public void Dispose()
        {
            Directory.Delete(m_strFolder, true);
        }

        protected string PathOf(string _strName)
        {
            return Path.Combine(m_strFolder, _strName);
        }

        /// <summary>
        /// A drawing with the given title block on each sheet and the given BOM.
        /// </summary>
        protected string Drawing(string _strName, string _strHeader, int _iVersion = 2, int _iPapers = 1, string _strBomHeader = "[]", string _strBom = "[]")
        {
            // Every sheet gets the same title block, parsed again for each sheet, and an empty
            // Images object. _strHeader must be a JSON object; Json.NET's parser accepts the
            // single-quoted form the tests use.
            JArray arrPapers = new JArray();
            for (int i = 0; i < _iPapers; i++)
                arrPapers.Add(new JObject { ["Header"] = JObject.Parse(_strHeader), ["Images"] = new JObject() });
            JObject objDrawing = new JObject
            {
                ["Version"] = _iVersion,
                ["Papers"] = arrPapers,
                ["BomHeader"] = JArray.Parse(_strBomHeader),
                ["Bom"] = JArray.Parse(_strBom),
            };
            File.WriteAllText(PathOf(_strName), objDrawing.ToString());
            return PathOf(_strName);
        }

        protected static JObject Saved(string _strPathFile)
        {
            return JObject.Parse(File.ReadAllText(_strPathFile));
        }

        protected static string Field(string _strPathFile, int _iPaper, string _strField)
        {
            // A field the sheet lacks gives null through the explicit string cast of a missing
            // token; a sheet index past the end throws.
            return (string)Saved(_strPathFile)["Papers"][_iPaper]["Header"][_strField];
        }

        /// <summary>
        /// Same pairing as in the example: keys and values alternate, and an odd count throws.
        /// </summary>
        protected static BritezaObject Row(params string[] _arrKeyValue)
        {
            BritezaObject objRow = new BritezaObject();
            for (int i = 0; i < _arrKeyValue.Length; i += 2)
                objRow.SetPropVal(_arrKeyValue[i], _arrKeyValue[i + 1]);
            return objRow;
        }
    }
}
