/*
 * Checks signing. SignatureSingle and Signature stamp a name and a date into title fields on every
 * sheet, and format the name by the Font key unless UseTemplateFont is set. A picture row replaces
 * the name text, and the file is saved at its own version but never below exb_2004. Results are
 * read back from the saved JSON.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Briteza.Base.Object;
using Xunit;

namespace Briteza.Integration.Caxa2016_x64.Tests
{
    public class SignatureTests : DrawingFiles
    {
        /// <summary>
        /// All four fields start empty, so each stamped value shows on its own.
        /// </summary>
        private const string Header = "{'Designer':'','DesignDate':'','Checker':'','CheckDate':''}";

        [Fact]
        public void SignatureStampsNameAndDateOnEverySheet()
        {
            string strA = Drawing("a.exb", Header, _iPapers: 2);
            string strB = Drawing("b.exb", Header);
            var objHelper = new ExbHelper();

            objHelper.SignatureSingle(strA, new[] { Row("NameLocation", "Designer", "SignContent", "Zhang", "TimeLocation", "DesignDate", "TimeContent", "2026-12-13") });
            // Signature takes a map from file path to that file's own rows.
            objHelper.Signature(new Dictionary<string, IList<BritezaObject>>
            {
                { strB, new[] { Row("NameLocation", "Checker", "SignContent", "Li", "TimeLocation", "CheckDate", "TimeContent", "2026-12-14") } },
            });

            for (int i = 0; i < 2; i++)
            {
                Assert.Equal("Zhang", Field(strA, i, "Designer"));
                Assert.Equal("2026-12-13", Field(strA, i, "DesignDate"));
            }
            Assert.Equal("Li", Field(strB, 0, "Checker"));
            Assert.Equal("2026-12-14", Field(strB, 0, "CheckDate"));
        }

        [Fact]
        public void SignatureTextTakesFontAndTableColourUnlessTemplateFontIsUsed()
        {
            string strPath = Drawing("a.exb", "{'N1':'','N2':'','N3':'','N4':'','D':''}");
            // new Font may give a substitute family when Arial is not installed, so the expected
            // markup uses the name the platform actually returns.
            string strFont = new Font("Arial", 12).Name;

            // The rows test four cases. An unparsable Font leaves plain text, and "255,0,0" adds
            // the \C1 colour code. "1,2,3" gives font markup with no colour code, and
            // UseTemplateFont drops the markup entirely.
            new ExbHelper().SignatureSingle(strPath, new[]
            {
                Row("NameLocation", "N1", "SignContent", "Wang", "Font", "unparsable"),
                Row("NameLocation", "N2", "SignContent", "Zhang", "Font", "Arial,12,255,0,0", "TimeLocation", "D", "TimeContent", @"2026\12\13"),
                Row("NameLocation", "N3", "SignContent", "Li", "Font", "Arial,12,1,2,3"),
                Row("NameLocation", "N4", "SignContent", "Zhao", "Font", "Arial,12,255,0,0", "UseTemplateFont", "true"),
            });

            Assert.Equal("Wang", Field(strPath, 0, "N1"));
            Assert.Equal(@"{\f" + strFont + @"|b0|i0;\f^" + strFont + @"|b0|i0;\C1;Zhang}", Field(strPath, 0, "N2"));
            Assert.Equal(@"{\f" + strFont + @"|b0|i0;\f^" + strFont + @"|b0|i0;Li}", Field(strPath, 0, "N3"));
            Assert.Equal("Zhao", Field(strPath, 0, "N4"));
            // Each backslash in the date is expected to be written as "%\".
            Assert.Equal(@"2026%\12%\13", Field(strPath, 0, "D"));
        }

        [Fact]
        public void SignaturePictureReplacesTheNameCellAndOldPicturesAreRemoved()
        {
            string strPath = PathOf("a.exb");
            // Written by hand, so Designer holds old text and Checker an old picture.
            File.WriteAllText(strPath, "{'Version':2,'Papers':[{'Header':{'Designer':'old','Checker':''},'Images':{'Checker':'old.png'}}]}");

            new ExbHelper().SignatureSingle(strPath, new[]
            {
                Row("NameLocation", "Designer", "*SignPicturePathFile", "/signs/zhang.png"),
                Row("NameLocation", "Checker", "SignContent", "Li"),
            });

            // The picture row empties the name cell and records the picture under that field. The
            // text row removes the picture already on its field.
            Assert.Equal("", Field(strPath, 0, "Designer"));
            Assert.Equal("Li", Field(strPath, 0, "Checker"));
            var objImages = Saved(strPath)["Papers"][0]["Images"];
            Assert.Equal("/signs/zhang.png", (string)objImages["Designer"]);
            Assert.Null(objImages["Checker"]);
        }

        [Fact]
        public void SignatureSavesAtTheFileVersionButAtLeastExb2004()
        {
            // Version 1 lies below exb_2004 (2), and version 3 lies above it.
            string strOld = Drawing("old.exb", Header, _iVersion: 1);
            string strNew = Drawing("new.exb", Header, _iVersion: 3);
            var objHelper = new ExbHelper();

            objHelper.SignatureSingle(strOld, new[] { Row("NameLocation", "Designer", "SignContent", "Zhang") });
            objHelper.SignatureSingle(strNew, new[] { Row("NameLocation", "Designer", "SignContent", "Zhang") });

            // The old file is saved up at 2; the newer file stays at 3.
            Assert.Equal(2, (int)Saved(strOld)["Version"]);
            Assert.Equal(3, (int)Saved(strNew)["Version"]);
        }
    }
}
