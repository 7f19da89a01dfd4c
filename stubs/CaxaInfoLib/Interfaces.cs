// Stand-in for the CAD program's drawing file-info component: the interfaces that ExbHelper calls.
namespace CaxaInfoLib
{
    public interface IEBInfo
    {
        bool OpenFile(string path);
        void CloseFile();
        bool CheckHeaderInfo();
        void GetHeaderInfo(ref int length, ref string info);
        bool CheckBomInfo();
        void GetBomHeaderInfo(ref int length, ref string info);
        void GetBomInfo(ref int length, ref string info);
        void SetHeaderInfo(string info, string fieldSeparator, string recordSeparator);
        void SetCurrentPaper(int index);
        void SetSimplexHeaderInfo(string field, string value);
        void SetImageOnHeader(string picturePath, string field, int mode, bool keepRatio);
        void DeleteImageOnHeader(string field);
        bool GetSupportedFileVersion(ref EXB_VER exbVersion, ref DWG_VER dwgVersion);
        void SaveAsExbFile(string path, EXB_VER version);
    }

    public interface ICxDraftInfo
    {
        ulong GetPaperCount();
        void GetFileVersion(string path, ref CX_EXB_VER version);
    }

    public interface IDWGInfo
    {
    }
}
