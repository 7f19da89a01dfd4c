/*
 * Checks writing node values into title fields. Write and WriteSingle match config rows to nodes
 * by entity type or relation lType, copy the MatchProp value into the WriteLocation field, and
 * skip rows missing MatchClass or WriteLocation. A file stays byte for byte the same when nothing
 * applies.
 */
using System.Collections.Generic;
using System.IO;
using Briteza.Base.Object;
using Xunit;

namespace Briteza.Integration.Caxa2016_x64.Tests
{
    public class WriteTests : DrawingFiles
    {
        /// <summary>
        /// Builds an entity of _strType from key/value pairs, plus a relation with _strLType, which
        /// may be null, and no properties.
        /// </summary>
        private static BritezaGraphNode Node(string _strType, string _strLType, params string[] _arrKeyValue)
        {
            var objNode = new BritezaGraphNode { entity = Row(_arrKeyValue), relation = new BritezaLink { lType = _strLType } };
            objNode.entity.type = _strType;
            return objNode;
        }

        [Fact]
        public void WriteSavesNodeValuesIntoEachTitleBlock()
        {
            string strA = Drawing("a.exb", "{'Code':'','Material':'45'}");
            string strB = Drawing("b.exb", "{'Code':'','Material':'45'}");
            // The lower-case "part" and "material" must still match "Part" and "Material".
            var lstCfg = new List<BritezaObject> { Row("MatchClass", "part", "MatchProp", "material", "WriteLocation", "Material") };
            var objHelper = new ExbHelper();

            objHelper.WriteSingle(strA, new[] { Node("Part", null, "Material", "40Cr") }, lstCfg);
            objHelper.Write(new Dictionary<string, IList<BritezaGraphNode>>
            {
                { strB, new[] { Node("Part", null, "Material", "Q235") } },
            }, lstCfg);

            var lstReadCfg = new List<BritezaObject> { Row("ExtractLocation", "Material", "MatchProp", "Material") };
            Assert.Equal("40Cr", objHelper.ExtractSingle(strA, lstReadCfg).entity.GetPropVal("material"));
            Assert.Equal("Q235", objHelper.ExtractSingle(strB, lstReadCfg).entity.GetPropVal("material"));
            // Code, named by no row, stays empty. The file, created at version 2 by Drawing's
            // default, is expected at version 3 after writing.
            Assert.Equal("", Field(strA, 0, "Code"));
            Assert.Equal(3, (int)Saved(strA)["Version"]);
        }

        [Fact]
        public void WriteMatchesEntityTypeThenRelationLTypeAndSkipsIncompleteConfigs()
        {
            string strPath = Drawing("a.exb", "{'Code':'','Qty':'','Material':'45','Name':'Shaft'}");
            var lstNodes = new[]
            {
                Node("Doc", "Usage", "Code", "D-1"),
                Node("Part", null),
                Node("Part", null, "Material", "40Cr"),
            };
            // Qty sits on the Doc node's relation, reached through the "Usage" row matching lType.
            lstNodes[0].relation.SetPropVal("Qty", "3");
            // The row with an empty MatchClass and the row with an empty WriteLocation are
            // skipped, so Name keeps "Shaft".
            var lstCfg = new List<BritezaObject>
            {
                Row("MatchClass", "Doc", "MatchProp", "Code", "WriteLocation", "Code"),
                Row("MatchClass", "Usage", "MatchProp", "Qty", "WriteLocation", "Qty"),
                Row("MatchClass", "Part", "MatchProp", "Material", "WriteLocation", "Material"),
                Row("MatchClass", "", "MatchProp", "Code", "WriteLocation", "Name"),
                Row("MatchClass", "Doc", "MatchProp", "Code", "WriteLocation", ""),
            };

            new ExbHelper().WriteSingle(strPath, lstNodes, lstCfg);

            Assert.Equal("D-1", Field(strPath, 0, "Code"));
            Assert.Equal("3", Field(strPath, 0, "Qty"));
            // Material stays "45" although the third node is a Part with Material "40Cr"; the
            // second node, a Part without Material, comes before it.
            Assert.Equal("45", Field(strPath, 0, "Material"));
            Assert.Equal("Shaft", Field(strPath, 0, "Name"));
        }

        [Fact]
        public void NothingToWriteLeavesTheFileUntouched()
        {
            // Version 1 is below exb_2004, so any save would change the file; the byte comparison
            // would catch it.
            string strPath = Drawing("a.exb", "{'Material':'45'}", _iVersion: 1);
            byte[] arrBefore = File.ReadAllBytes(strPath);
            var lstNodes = new[] { Node("Part", null, "Material", "40Cr") };
            var objHelper = new ExbHelper();

            // No config rows, and a row whose class matches no node, both leave the file alone.
            objHelper.WriteSingle(strPath, lstNodes, new List<BritezaObject>());
            objHelper.WriteSingle(strPath, lstNodes, new List<BritezaObject> { Row("MatchClass", "Doc", "MatchProp", "Material", "WriteLocation", "Material") });
            // A missing file with no config rows returns quietly.
            // EveryJobRefusesAFileItCannotOpen, which passes a config row, expects a throw
            // instead.
            objHelper.WriteSingle(PathOf("missing.exb"), lstNodes, new List<BritezaObject>());

            Assert.Equal(arrBefore, File.ReadAllBytes(strPath));
        }
    }
}
