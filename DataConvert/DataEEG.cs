/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace DataConvert
{
    public class DataEEG
    {
        public DataEEG()
        { }
    }
}
