/*
 * Checks ExbHelper's reading side against JSON drawings. It covers extraction of several files in
 * order and how each config key shapes a title value. It also covers BOM rows as child nodes,
 * refusal of a BOM cell holding '^', the title field list, and that every job names a file it
 * cannot open. Assertions look up properties in lower case, relying on BritezaObject's
 * case-insensitive names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Briteza.Base.Object;
using Xunit;

namespace Briteza.Integration.Caxa2016_x64.Tests
{
    public class ExtractTests : DrawingFiles
    {
        /// <summary>
        /// Column names for the BOM. A LocationType "1" row's ExtractLocation names one of them.
        /// </summary>
        private const string BomHeader = "['No','Name','Qty']";

        [Fact]
        public void ExtractMapsTitleAndBomRowsOfEachFileInOrder()
        {
            string strA = Drawing("a.exb", "{'Code':'A-1','Name':'Shaft'}", _strBomHeader: BomHeader, _strBom: "[['1','Bolt','4'],['2','Nut','8']]");
            string strB = Drawing("b.exb", "{'Code':'B-2'}");
            var lstCfg = new List<BritezaObject>
            {
                Row("LocationType", "0", "ExtractLocation", "Code", "MatchProp", "PartNo"),
                Row("LocationType", "1", "ExtractLocation", "Name", "MatchProp", "Name"),
            };

            // The expectation is one node per path, in input order. Each entity also gets fullpath
            // and *fullpath* set to its path, and a Name row with LocationType "1" fills only the
            // children.
            IList<BritezaGraphNode> lstNodes = new ExbHelper().Extract(new[] { strA, strB }, lstCfg);

            Assert.Equal(2, lstNodes.Count);
            Assert.Equal("A-1", lstNodes[0].entity.GetPropVal("partno"));
            Assert.Equal(strA, lstNodes[0].entity.GetPropVal("fullpath"));
            Assert.Equal(strA, lstNodes[0].entity.GetPropVal("*fullpath*"));
            Assert.False(lstNodes[0].entity.IsPropDefine("name"));
            Assert.Equal(new[] { "Bolt", "Nut" }, new[] { lstNodes[0].children[0].entity.GetPropVal("name"), lstNodes[0].children[1].entity.GetPropVal("name") });
            Assert.Equal("B-2", lstNodes[1].entity.GetPropVal("partno"));
            Assert.Empty(lstNodes[1].children);
            // A missing file anywhere in the list fails the whole call. Assert.Throws<Exception>
            // requires exactly Exception, not a subclass.
            Assert.Throws<Exception>(() => new ExbHelper().Extract(new[] { strA, PathOf("missing.exb") }, lstCfg));
        }

        [Fact]
        public void TitleConfigRules()
        {
            string strPath = Drawing("a.exb", "{'Code':'  a-1  ','Name':' Big  Shaft ','Weight':'12kg'}");
            // The two rows mapping to Finish and the two mapping to NoSpace test which value is
            // kept when rows share a MatchProp. DefaultVaule is spelled this way in the config
            // key.
            var lstCfg = new List<BritezaObject>
            {
                Row("ExtractLocation", "Code", "MatchProp", "Lead", "BlankStrategy", "1"),
                Row("ExtractLocation", "Name", "MatchProp", "Trail", "BlankStrategy", "2"),
                Row("ExtractLocation", "Name", "MatchProp", "NoSpace", "BlankStrategy", "4"),
                Row("ExtractLocation", "Weight", "MatchProp", "Weight", "ReplaceRule", "{'KG$':''}"),
                Row("ExtractLocation", "Weight", "MatchProp", "Raw", "ReplaceRule", "not json"),
                Row("ExtractLocation", "Code", "MatchProp", "Code", "IsLinkProp", "1"),
                Row("ExtractLocation", "Missing", "MatchProp", "Material", "DefaultVaule", "steel"),
                Row("ExtractLocation", "Missing", "MatchProp", "Finish", "DefaultVaule", "none"),
                Row("ExtractLocation", "Weight", "MatchProp", "Finish"),
                Row("ExtractLocation", "Name", "MatchProp", "NoSpace"),
                Row("LocationType", "1", "ExtractLocation", "Code", "MatchProp", "BomOnly"),
            };

            BritezaGraphNode objNode = new ExbHelper().ExtractSingle(strPath, lstCfg);

            // The Code value "  a-1  " under strategy 1 keeps its trailing spaces. " Big  Shaft "
            // under 2 keeps the leading space, and under 4 every space goes.
            Assert.Equal("a-1  ", objNode.entity.GetPropVal("lead"));
            Assert.Equal(" Big  Shaft", objNode.entity.GetPropVal("trail"));
            Assert.Equal("BigShaft", objNode.entity.GetPropVal("nospace"));
            // ReplaceRule {'KG$':''} turns "12kg" into "12", so the pattern matches regardless of
            // case. A rule that is not JSON leaves the value as read.
            Assert.Equal("12", objNode.entity.GetPropVal("weight"));
            Assert.Equal("12kg", objNode.entity.GetPropVal("raw"));
            // With IsLinkProp "1" the untrimmed value goes to the relation only.
            Assert.Equal("  a-1  ", objNode.relation.GetPropVal("code"));
            Assert.False(objNode.entity.IsPropDefine("code"));
            // The default fills a field that is missing. Finish ends as the field's value "12kg",
            // not its default, and NoSpace keeps the result of its first row.
            Assert.Equal("steel", objNode.entity.GetPropVal("material"));
            Assert.Equal("12kg", objNode.entity.GetPropVal("finish"));
            // A BOM row gives the entity nothing, and on this drawing without a BOM it gives no
            // children either.
            Assert.False(objNode.entity.IsPropDefine("bomonly"));
        }

        [Fact]
        public void BomConfigRules()
        {
            // The Qty cell "4pcs" gives ReplaceRule {'PCS':''} something to strip. IsLinkProp
            // "TRUE" shows the flag is read regardless of case.
            string strPath = Drawing("a.exb", "{'Code':'A-1'}", _strBomHeader: BomHeader, _strBom: "[['1',' Hex Bolt ','4pcs']]");
            var lstCfg = new List<BritezaObject>
            {
                Row("LocationType", "1", "ExtractLocation", "Name", "MatchProp", "Name", "BlankStrategy", "7"),
                Row("LocationType", "1", "ExtractLocation", "Qty", "MatchProp", "Qty", "IsLinkProp", "TRUE", "ReplaceRule", "{'PCS':''}"),
                Row("LocationType", "1", "ExtractLocation", "Mass", "MatchProp", "Mass", "DefaultVaule", "0"),
                Row("LocationType", "1", "ExtractLocation", "No", "MatchProp", "Mass"),
                Row("ExtractLocation", "Code", "MatchProp", "PartNo"),
            };

            BritezaGraphNode objRow = Assert.Single(new ExbHelper().ExtractSingle(strPath, lstCfg).children);

            // Strategy 7 strips every space: " Hex Bolt " becomes "HexBolt". Mass takes the No
            // column's "1" over the default "0", though that row comes later. A title row puts
            // nothing on the BOM children.
            Assert.Equal("HexBolt", objRow.entity.GetPropVal("name"));
            Assert.Equal("4", objRow.relation.GetPropVal("qty"));
            Assert.Equal("1", objRow.entity.GetPropVal("mass"));
            Assert.False(objRow.entity.IsPropDefine("partno"));
        }

        [Fact]
        public void BomCellHoldingSeparatorIsRejected()
        {
            // The cell "M8^M10" holds '^', the separator GetBomInfo puts between cells, so the row
            // text "1^M8^M10^4" has four parts for three columns. The error must quote that text.
            string strPath = Drawing("a.exb", "{'Code':'A-1'}", _strBomHeader: BomHeader, _strBom: "[['1','M8^M10','4']]");

            Exception objError = Assert.Throws<Exception>(() => new ExbHelper().ExtractSingle(strPath, new List<BritezaObject>()));

            Assert.Contains("1^M8^M10^4", objError.Message);
        }

        [Fact]
        public void TitleFieldListLeavesOutMalformedFields()
        {
            // GetHeaderInfo joins fields as name^value with '&', so Note gives "Note^x^y" and is
            // left out. Name, whose value is empty, is still listed.
            string strPath = Drawing("a.exb", "{'Code':'A-1','Note':'x^y','Name':''}");

            Assert.Equal(new[] { "Code", "Name" }, new ExbHelper().GetTitleAllBlock(strPath));
        }

        [Fact]
        public void EveryJobRefusesAFileItCannotOpen()
        {
            // A path that does not exist and a file that is not JSON both make Drawing.Load return
            // null, so OpenFile fails. Each of the four jobs must then throw exactly Exception
            // with the path in its message.
            string strNotDrawing = PathOf("text.exb");
            File.WriteAllText(strNotDrawing, "not a drawing");
            var objHelper = new ExbHelper();
            var objNode = new BritezaGraphNode { entity = new BritezaObject { type = "Part" } };
            objNode.entity.SetPropVal("Code", "A-1");
            var lstWriteCfg = new List<BritezaObject> { Row("MatchClass", "Part", "MatchProp", "Code", "WriteLocation", "Code") };

            foreach (string strPath in new[] { PathOf("missing.exb"), strNotDrawing })
            {
                Assert.Contains(strPath, Assert.Throws<Exception>(() => objHelper.ExtractSingle(strPath, new List<BritezaObject>())).Message);
                Assert.Contains(strPath, Assert.Throws<Exception>(() => objHelper.GetTitleAllBlock(strPath)).Message);
                Assert.Contains(strPath, Assert.Throws<Exception>(() => objHelper.WriteSingle(strPath, new[] { objNode }, lstWriteCfg)).Message);
                Assert.Contains(strPath, Assert.Throws<Exception>(() => objHelper.SignatureSingle(strPath, new[] { Row("NameLocation", "Designer") })).Message);
            }
        }
    }
}
