// Stand-in for the CAD program's drawing file-info component: reads and writes the stand-in's
// JSON drawing file (see README), one open drawing at a time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaxaInfoLib
{
    public class EBInfoClass : IEBInfo, ICxDraftInfo
    {
        private Drawing m_drawing;
        private int m_iCurrentPaper;

        private Drawing OpenDrawing
        {
            get
            {
                if (null == m_drawing)
                    throw new InvalidOperationException("No drawing is open.");
                return m_drawing;
            }
        }

        private Paper CurrentPaper
        {
            get { return OpenDrawing.Papers[m_iCurrentPaper]; }
        }

        public bool OpenFile(string path)
        {
            m_drawing = Drawing.Load(path);
            m_iCurrentPaper = 0;
            return null != m_drawing;
        }

        public void CloseFile()
        {
            m_drawing = null;
        }

        public bool CheckHeaderInfo()
        {
            return CurrentPaper.Header.Count > 0;
        }

        public void GetHeaderInfo(ref int length, ref string info)
        {
            info = string.Join("&", CurrentPaper.Header.Select(kv => kv.Key + "^" + kv.Value));
            length = info.Length;
        }

        public bool CheckBomInfo()
        {
            return null != m_drawing && m_drawing.BomHeader.Count > 0;
        }

        public void GetBomHeaderInfo(ref int length, ref string info)
        {
            info = string.Join("^", OpenDrawing.BomHeader);
            length = info.Length;
        }

        public void GetBomInfo(ref int length, ref string info)
        {
            info = string.Join("&", OpenDrawing.Bom.Select(row => string.Join("^", row)));
            length = info.Length;
        }

        /// <summary>
        /// Sets each named field of the current sheet's title block; a field it lacks is not added.
        /// </summary>
        public void SetHeaderInfo(string info, string fieldSeparator, string recordSeparator)
        {
            foreach (string record in info.Split(new[] { recordSeparator }, StringSplitOptions.None))
            {
                string[] kv = record.Split(new[] { fieldSeparator }, StringSplitOptions.None);
                if (kv.Length == 2)
                    SetSimplexHeaderInfo(kv[0], kv[1]);
            }
        }

        public void SetCurrentPaper(int index)
        {
            m_iCurrentPaper = index;
        }

        public void SetSimplexHeaderInfo(string field, string value)
        {
            Dictionary<string, string> header = CurrentPaper.Header;
            if (header.ContainsKey(field))
                header[field] = value;
        }

        public void SetImageOnHeader(string picturePath, string field, int mode, bool keepRatio)
        {
            CurrentPaper.Images[field] = picturePath;
        }

        public void DeleteImageOnHeader(string field)
        {
            CurrentPaper.Images.Remove(field);
        }

        public bool GetSupportedFileVersion(ref EXB_VER exbVersion, ref DWG_VER dwgVersion)
        {
            exbVersion = EXB_VER.exb_2016;
            dwgVersion = DWG_VER.dwg_2016;
            return true;
        }

        public void SaveAsExbFile(string path, EXB_VER version)
        {
            OpenDrawing.Version = (int)version;
            OpenDrawing.Save(path);
        }

        public ulong GetPaperCount()
        {
            return null == m_drawing ? 0UL : (ulong)m_drawing.Papers.Count;
        }

        /// <summary>
        /// The version stored in the file at path.
        /// </summary>
        public void GetFileVersion(string path, ref CX_EXB_VER version)
        {
            Drawing drawing = Drawing.Load(path);
            if (null == drawing)
                throw new ArgumentException("Not a drawing: " + path);
            version = (CX_EXB_VER)drawing.Version;
        }
    }
}
