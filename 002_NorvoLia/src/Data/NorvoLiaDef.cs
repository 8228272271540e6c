/*
 * Holds one shared constant naming the update data path.
 */
namespace NorvoLia.Data
{
    class NorvoLiaDef
    {
        public const string UpdatePath = @"_UpdateData";

        public NorvoLiaDef()
        {
        }
    }
}
