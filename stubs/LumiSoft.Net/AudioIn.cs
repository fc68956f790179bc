// Stand-in for LumiSoft.Net's AudioIn (sound capture from a recording device), which isn't served here.
// IxmeFen.MainWindow only declares a field of this type and never creates or calls it, so the stand-in
// holds no members.
namespace LumiSoft.Net.Media
{
    public class AudioIn
    {
    }
}
