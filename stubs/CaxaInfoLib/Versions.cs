// Stand-in for the CAD program's drawing file-info component: file versions. exb_2004 is 2,
// older versions are lower and newer ones higher; EXB_VER and CX_EXB_VER share the numbering.
namespace CaxaInfoLib
{
    public enum EXB_VER
    {
        exb_old = 1,
        exb_2004 = 2,
        exb_2016 = 3
    }

    public enum CX_EXB_VER
    {
        cx_exb_old = 1,
        cx_exb_2004 = 2,
        cx_exb_2016 = 3
    }

    public enum DWG_VER
    {
        dwg_2016 = 0
    }
}
