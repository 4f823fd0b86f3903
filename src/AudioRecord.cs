namespace Bravarel
{
    /// <summary>
    /// The conversation's audio recorder. Recording is the device's part, which is not rebuilt;
    /// TextingAdapter only holds one.
    /// </summary>
    public class AudioRecord
    {
        public AudioRecord()
        {
        }
    }
}
