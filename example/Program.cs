/*
 * Copies a sample drawing to a temp file with a unique name and runs each ExbHelper job against
 * that copy. It lists the title-block fields, extracts title and BOM values into a graph node,
 * writes a material value back, and stamps a signature name and date. After each change it
 * extracts again and prints the result. Every config is a BritezaObject built by Config, and the
 * copy is left on disk with its path printed at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Briteza.Base.Object;
using Briteza.Integration.Caxa2016_x64;

namespace ExbHelperExample
{
    internal class Program
    {
        /// <summary>
        /// Arguments alternate key, value. An odd count makes the last _arrKeyValue[i + 1] read
        /// past the end and throw IndexOutOfRangeException. A repeated key, in any case, overwrites
        /// the earlier value.
        /// </summary>
        private static BritezaObject Config(params string[] _arrKeyValue)
        {
            BritezaObject objConfig = new BritezaObject();
            for (int i = 0; i < _arrKeyValue.Length; i += 2)
                objConfig.SetPropVal(_arrKeyValue[i], _arrKeyValue[i + 1]);
            return objConfig;
        }

        private static void Print(string _strTitle, BritezaObject _objValues)
        {
            // Properties print in the order they were first set, as key=value joined by ", ".
            Console.WriteLine(_strTitle + string.Join(", ", _objValues.properties.Select(kv => kv.Key + "=" + kv.Value)));
        }

        private static void Main()
        {
            // The GUID in "N" form gives each run its own copy, so sample.exb next to the
            // executable is only read, never written.
            string strPathFile = Path.Combine(Path.GetTempPath(), "exbhelper-example-" + Guid.NewGuid().ToString("N") + ".exb");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.exb"), strPathFile);
            ExbHelper objHelper = new ExbHelper();

            Console.WriteLine("Title fields: " + string.Join(", ", objHelper.GetTitleAllBlock(strPathFile)));

            // As the tests show, LocationType "0" rows (or rows without it) fill the node's entity
            // from title fields, and "1" rows make one child per BOM row. IsLinkProp sends a value
            // to the relation instead of the entity. BlankStrategy chooses how spaces are
            // stripped: in the tests 1, 2 and 4 strip leading, trailing and all spaces.
            IList<BritezaObject> lstExtractCfg = new List<BritezaObject>
            {
                Config("LocationType", "0", "ExtractLocation", "Code", "MatchProp", "PartNo"),
                Config("LocationType", "0", "ExtractLocation", "Name", "MatchProp", "Name", "BlankStrategy", "3"),
                Config("LocationType", "1", "ExtractLocation", "Name", "MatchProp", "Name"),
                Config("LocationType", "1", "ExtractLocation", "Qty", "MatchProp", "Qty", "IsLinkProp", "true"),
            };
            BritezaGraphNode objNode = objHelper.ExtractSingle(strPathFile, lstExtractCfg);
            Print("Extracted: ", objNode.entity);
            foreach (var curChild in objNode.children)
            {
                Print("  BOM row: ", curChild.entity);
                Print("    relation: ", curChild.relation);
            }

            // WriteSingle pairs the config's MatchClass with entity.type and copies the MatchProp
            // value into the title field named by WriteLocation.
            BritezaGraphNode objWriteNode = new BritezaGraphNode { entity = new BritezaObject { type = "Part" } };
            objWriteNode.entity.SetPropVal("Material", "40Cr");
            objHelper.WriteSingle(strPathFile, new List<BritezaGraphNode> { objWriteNode },
                new List<BritezaObject> { Config("MatchClass", "Part", "MatchProp", "Material", "WriteLocation", "Material") });
            Print("After write: ", objHelper.ExtractSingle(strPathFile, new List<BritezaObject> { Config("ExtractLocation", "Material", "MatchProp", "Material") }).entity);

            // With UseTemplateFont true the name is written as plain text, without font markup, as
            // SignatureTests expects.
            objHelper.SignatureSingle(strPathFile, new List<BritezaObject>
            {
                Config("NameLocation", "Designer", "SignContent", "Zhang San", "TimeLocation", "DesignDate", "TimeContent", "2026-12-13", "UseTemplateFont", "true"),
            });
            Print("After signature: ", objHelper.ExtractSingle(strPathFile, new List<BritezaObject>
            {
                Config("ExtractLocation", "Designer", "MatchProp", "Designer"),
                Config("ExtractLocation", "DesignDate", "MatchProp", "DesignDate"),
            }).entity);
            Console.WriteLine("Saved drawing: " + strPathFile);
        }
    }
}
