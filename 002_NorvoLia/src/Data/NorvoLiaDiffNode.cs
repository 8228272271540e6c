/*
 * Records one file's path, the version found locally and the version offered by the source, plus a
 * numeric State that the full constructor always sets to zero.
 */
namespace NorvoLia.Data
{
    public class NorvoLiaDiffNode
    {
        #region Constructors
        public NorvoLiaDiffNode()
        {
        }

        public NorvoLiaDiffNode(string pth, string currVer, string newVer)
        {
            FullPath = pth;
            CurrVersion = currVer;
            NewVersion = newVer;
            State = 0;
        }
        #endregion

        #region Properties


        public string FullPath
        {
            get; set;
        }

        public string CurrVersion
        {
            get;
            set;
        }

        public string NewVersion
        {
            get;
            set;
        }

        public int State
        {
            get; set;
        }
        #endregion
    }
}
