/*
 * Root object that SaveMgr serializes to JSON and restores; it holds the play-device choices.
 */
namespace IxmeFen.SaveData
{
    public class SaveData
    {
        public SaveDataPlayDevice playDevice = new SaveDataPlayDevice();

        public void Init()
        {
        }
    }
}
