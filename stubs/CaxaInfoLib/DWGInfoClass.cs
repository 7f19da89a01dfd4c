// Stand-in for the CAD program's drawing file-info component: ExbHelper only creates this class.
namespace CaxaInfoLib
{
    public class DWGInfoClass : IDWGInfo
    {
    }
}
