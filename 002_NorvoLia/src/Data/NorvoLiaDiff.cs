/*
 * Compares two file trees, a source and a current copy, and returns the entries whose source
 * version should replace the current one. CheckUpdate walks every source key in parallel, looks
 * the same key up in the current collection, and decides for each file by comparing dotted version
 * strings part by part. Besides the returned list it rebuilds CheckList with every file it did not
 * skip, whether or not that file needs updating. FileChecking and FileChecked are raised from the
 * parallel worker threads, so handlers may run concurrently and off the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace NorvoLia.Data
{
    public class NorvoLiaDiff
    {
        #region Constructors

        public NorvoLiaDiff()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reset at the start of each CheckUpdate call; holds every compared or locally missing
        /// source file, but not the files skipped as unversioned.
        /// </summary>
        public NorvoLiaDiffNodesCollection CheckList
        {
            get;
            private set;
        }
        #endregion

        #region Public functions

        /// <summary>
        /// Returns a new list on each call, in an order set by thread scheduling rather than source
        /// order. A null curr treats every source file as missing. With checkUnversioned true,
        /// files with no version on both sides, or with the source version "-1" that NorvoLiaTree
        /// gives files it cannot version, are left out of both lists.
        /// </summary>
        public NorvoLiaDiffNodesCollection CheckUpdate(NorvoLiaFileNodesCollection source, NorvoLiaFileNodesCollection curr, bool checkUnversioned)
        {
            NorvoLiaDiffNodesCollection upd = new NorvoLiaDiffNodesCollection();
            CheckList = new NorvoLiaDiffNodesCollection();
            
            // Both upd and CheckList are plain lists, so every Add in the loop body takes the lock
            // on upd to keep them consistent across threads.
            Parallel.ForEach(source.Keys, node =>
            {
                if (curr != null)
                {
                    if (curr.ContainsKey(node, true))
                    {
                        NorvoLiaNode serverFile = source[node];
                        NorvoLiaNode localFile = curr[node];
                            
                        RaiseFileChecking(new PxFileOperationEventArgs(serverFile.FullPath, -1, PxFileOperationState.Checking));
    
                        WriteData("Source : " + serverFile.FullPath + " - " + serverFile.Version + "\n");
                        WriteData("Destin : " + localFile.FullPath + " - " + localFile.Version);

                        if (checkUnversioned)
                        {
                            if (string.IsNullOrEmpty(serverFile.Version) && string.IsNullOrEmpty(localFile.Version))
                            {
                                RaiseFileChecked(new PxFileOperationEventArgs("", -1, PxFileOperationState.Checked));
                                return;                                
                            }
                            else if (!string.IsNullOrEmpty(serverFile.Version) && serverFile.Version == "-1")
                            {
                                RaiseFileChecked(new PxFileOperationEventArgs("", -1, PxFileOperationState.Checked));
                                return;
                            }
                        }
                        lock (upd) CheckList.Add(new NorvoLiaDiffNode(node, localFile.Version, serverFile.Version));

                        // Identical version strings need no update; only differing ones reach the
                        // comparison below.
                        if (serverFile.Version != localFile.Version)
                        {
                            string[] serverVer = serverFile.Version.Split('.');
                            string[] localVer = localFile.Version.Split('.');

                            // A single-part source version is compared as text with the first
                            // local part: source "5" against local "4.2" compares "5" with "4" and
                            // adds an update, while against local "5.1" it falls through to the
                            // numeric comparison.
                            if (serverVer.Length == 1 && serverVer[0] != localVer[0])
                            {
                                lock (upd) upd.Add(new NorvoLiaDiffNode(node, localFile.Version, serverFile.Version));
                                WriteData("Add : " + localFile.FullPath + " - " + serverFile.Version + "\n\n");
                            }
                            else if (localVer.Length <= 1 && string.IsNullOrEmpty(localVer[0]))
                            {
                                lock (upd) upd.Add(new NorvoLiaDiffNode(node, localFile.Version, serverFile.Version));
                                WriteData("Add : " + localFile.FullPath + " - " + serverFile.Version + "\n\n");
                            }
                            else
                            {
                                // Una posizione vuota o non numerica vale Int32.MinValue, come una mancante
                                int part;
                                List<int> serverVers = new List<int>();
                                for (int i = 0; i < serverVer.Length; i++)
                                    serverVers.Add(Int32.TryParse(serverVer[i], out part) ? part : Int32.MinValue);
                                List<int> localVers = new List<int>();
                                for (int i = 0; i < localVer.Length; i++)
                                    localVers.Add(Int32.TryParse(localVer[i], out part) ? part : Int32.MinValue);

                                // In caso di differente lunghezza delle versioni uguaglio le due versioni
                                // inserendo delle posizioni Int32.MinValue nella versione piu' corta
                                if (serverVers.Count != localVers.Count)
                                {
                                    if (serverVers.Count < localVers.Count)
                                    {
                                        do
                                        {
                                            serverVers.Add(Int32.MinValue);
                                        }
                                        while (serverVers.Count != localVers.Count);
                                    }
                                    else
                                    {
                                        do
                                        {
                                            localVers.Add(Int32.MinValue);
                                        }
                                        while (localVers.Count != serverVers.Count);
                                    }
                                }

                                // The first differing part decides: source "1.10.0" against local
                                // "1.9" gives [1,10,0] and [1,9,MinValue], and at index 1 the
                                // local 9 is lower, so the file is added. Source "5" against local
                                // "5.1" gives [5,MinValue] and [5,1], so the higher local part
                                // breaks the loop with no update.
                                for (int i = 0; i < serverVers.Count; i++)
                                {
                                    if (localVers[i] < serverVers[i])
                                    {
                                        lock (upd) upd.Add(new NorvoLiaDiffNode(node, localFile.Version, serverFile.Version));
                                        RaiseFileChecked(new PxFileOperationEventArgs("", -1, PxFileOperationState.Checked));
                                        return;
                                    }
                                    else if (localVers[i] > serverVers[i])
                                        break;
                                }
                            }
                        }
                    }
                    else // se non esiste il file locale lo inserisco come file da compiare
                    {
                        // A missing local file goes into both lists with an empty current version.
                        lock (upd) upd.Add(new NorvoLiaDiffNode(node, "", source[node].Version));
                        lock (upd) CheckList.Add(new NorvoLiaDiffNode(node, "", source[node].Version));
                    }
                }
                else  // se non esiste il file locale lo inserisco come file da compiare
                {
                    lock (upd) upd.Add(new NorvoLiaDiffNode(node, "", source[node].Version));
                    lock (upd) CheckList.Add(new NorvoLiaDiffNode(node, "", source[node].Version));
                }
            
                // Every path through the loop body raises FileChecked exactly once, so a handler
                // sees one call per source key.
                RaiseFileChecked(new PxFileOperationEventArgs("", -1, PxFileOperationState.Checked));
                return;
            });

            return upd;
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised only for files present on both sides, before their versions are compared.
        /// </summary>
        public event FileChecking FileChecking;
        protected void RaiseFileChecking(PxFileOperationEventArgs e)
        {
            if (FileChecking != null)
                FileChecking(this, e);
        }

        public event FileChecked FileChecked;
        protected void RaiseFileChecked(PxFileOperationEventArgs e)
        {
            if (FileChecked != null)
                FileChecked(this, e);
        }
        #endregion   // Events
        #region Debug
        public void WriteData(string str)
        {
        }
        #endregion
    }
}
