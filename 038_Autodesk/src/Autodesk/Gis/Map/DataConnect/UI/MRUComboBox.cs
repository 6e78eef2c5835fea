/*
 * Keeps a most-recently-used list of strings in a combo box, with the newest entry at index 0 and
 * at most MaxMRUItems entries. AddString moves or inserts an entry at the top and trims the tail.
 * LoadMRUItems, StoreMRUItems and ClearMRUItems map the list to values named "0", "1" and so on
 * under a current-user registry key that GetMRURegKey builds from the root key and a section name.
 * Each returns false only when the section is null or empty, and registry errors are swallowed.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Text;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class MRUComboBox : System.Windows.Forms.ComboBox
    {
        #region Component Designer Generated Code
        private System.ComponentModel.Container components = null;
        #endregion

        #region Private and protected fields
        /// <summary>
        /// Registry path prefix that GetMRURegKey places before the section.
        /// </summary>
        protected string _strRegProductRootKey;
        /// <summary>
        /// Cap on the number of entries; as an int field it is 0 until MaxMRUItems is set.
        /// </summary>
        protected int _nMaxMRUItems;
        #endregion

        #region Properties and Public Methods
        /// <summary>
        /// Negative values are ignored. Lowering the cap drops the oldest entries: with 7 items and
        /// a value of 5, index 5 is removed twice.
        /// </summary>
        public int MaxMRUItems
        {
            get { return _nMaxMRUItems; }
            set 
            {
                if (value >= 0)
                {
                    _nMaxMRUItems = value;

                    int i;
                    int nItemCount = this.Items.Count;
                    if (value < nItemCount)
                    {
                        for (i = nItemCount - value; i > 0; i--)
                        {
                            this.Items.RemoveAt(value);
                        }
                    }
                }
                GC.KeepAlive(this);
            }
        }

        public void AddString(string value)
        {
            if (null == value)
            {
                throw new ArgumentNullException();
            }

            value = value.Trim();
            if (value.Length == 0)
            {
                throw new ArgumentException();
            }

            // Is this item already present in the drop-down list?
            int nItemIndex = this.FindStringExact(value);
            // An exact match at index 0 is already at the top, so neither branch changes the list.
            if (nItemIndex > 0)
            {
                // Found the item - move it to the top of the MRU list...
                this.Items.RemoveAt(nItemIndex);
                this.Items.Insert(0, value);
            }
            else if (-1 == nItemIndex)
            {
                // Didn't find the item - just put it at the top of the MRU list...
                this.Items.Insert(0, value);
            }

            // Trim items that exceed the maximum MRU count
            int i;
            int nTotalItems = this.Items.Count;
            int nMRUItems = this.MaxMRUItems;

            // Example: 6 items with a cap of 5 removes index 5 once, dropping the oldest entry.
            if (nMRUItems < nTotalItems)
            {
                for (i = nTotalItems - nMRUItems; i > 0; i--)
                {
                    this.Items.RemoveAt(this.MaxMRUItems);
                }
            }

            // Select the item...
            this.SelectedIndex = 0;
        }

        /// <summary>
        /// Clears the list and reads values "0", "1" and onward until a value is missing or blank,
        /// or until MaxMRUItems values have been read. A missing key leaves the list empty but
        /// still returns true.
        /// </summary>
        public bool LoadMRUItems(string strRegKeySection)
        {
            string strMRUList = null;
            int n;
            string strMRUKey = this.GetMRURegKey(strRegKeySection);

            if (String.IsNullOrEmpty(strMRUKey))
            {
                GC.KeepAlive(this);
                return false;
            }

            this.Items.Clear();

            RegistryKey pKey = null;
            try
            {
                pKey = Registry.CurrentUser.OpenSubKey(strMRUKey);

                if (null != pKey)
                {
                    n = 0;
                    strMRUList = String.Empty;
                    // Because this is a do-while, value "0" is read even when MaxMRUItems is 0.
                    do
                    {
                        string strName = String.Format("{0:D}", n++);
                        strMRUList = pKey.GetValue(strName, String.Empty).ToString().Trim();

                        if (strMRUList.Length > 0)
                        {
                            Items.Add(strMRUList);
                        }

                    } while ((strMRUList.Length > 0) && (n < this.MaxMRUItems));
                }
            }
            catch
            {
            }

            if (null != pKey)
            {
                pKey.Close();
                pKey = null;
            }
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Writes at most MaxMRUItems entries as values from "0" upward, then deletes
        /// higher-numbered leftovers, creating the key if it does not exist.
        /// </summary>
        public bool StoreMRUItems(string strRegKeySection)
        {
            string strMRUListID = null;
            int n;
            string strMRUItem = null;
            string strMRUKey = this.GetMRURegKey(strRegKeySection);

            if (String.IsNullOrEmpty(strMRUKey))
            {
                GC.KeepAlive(this);
                return false;
            }

            RegistryKey pKey = null;
            try
            {
                pKey = Registry.CurrentUser.OpenSubKey(strMRUKey, true);

                if (null == pKey)
                {
                    pKey = Registry.CurrentUser.CreateSubKey(strMRUKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                if (null != pKey)
                {
                    int nMRUItems = this.Items.Count;
                    if (nMRUItems > this.MaxMRUItems)
                        nMRUItems = this.MaxMRUItems;
                    for (n = 0; n < nMRUItems; n++)
                    {
                        strMRUListID = String.Format("{0:D}", n);
                        strMRUItem = this.Items[n].ToString();
                        pKey.SetValue(strMRUListID, strMRUItem);
                    }

                    // Example: storing 3 items over a key that held 5 values leaves a count of 5
                    // here, so "3" and "4" are deleted.
                    int nKeyCount = pKey.ValueCount;
                    for (n = nMRUItems; n < nKeyCount; n++)
                    {
                        strMRUListID = String.Format("{0:D}", n);
                        pKey.DeleteValue(strMRUListID);
                    }
                }
            }
            catch
            {
            }

            if (null != pKey)
            {
                pKey.Close();
                pKey = null;
            }
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Deletes values "0" through ValueCount minus one; the key itself and the combo box items
        /// remain.
        /// </summary>
        public bool ClearMRUItems(string strRegKeySection)
        {
            int n;
            string strMRUListID = null;
            string strMRUKey = this.GetMRURegKey(strRegKeySection);

            if (String.IsNullOrEmpty(strMRUKey))
            {
                GC.KeepAlive(this);
                return false;
            }

            RegistryKey pKey = null;
            try
            {
                pKey = Registry.CurrentUser.OpenSubKey(strMRUKey, true);

                if (null != pKey)
                {
                    int nKeyCount = pKey.ValueCount;
                    for (n = 0; n < nKeyCount; n++)
                    {
                        strMRUListID = String.Format("{0:D}", n);
                        pKey.DeleteValue(strMRUListID);
                    }
                }
            }
            catch
            {
            }

            if (null != pKey)
            {
                pKey.Close();
                pKey = null;
            }
            GC.KeepAlive(this);
            return true;
        }
        #endregion Properties and Public Methods

        #region Protected Methods & Utils

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    components?.Dispose();
                    GC.KeepAlive(this);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
                base.Dispose(disposing);
        }

        /// <summary>
        /// Returns null for a null or empty section. Example: the section "Connect" yields the root
        /// followed by \Connect\MRU, with a backslash added only where the section lacks one at
        /// either end.
        /// </summary>
        protected string GetMRURegKey(string strRegKeySection)
        {
            if (String.IsNullOrEmpty(strRegKeySection))
            {
                GC.KeepAlive(this);
                return null;
            }

            StringBuilder sb = new StringBuilder(this._strRegProductRootKey);            
            if (!strRegKeySection.StartsWith(@"\"))
                sb.Append(@"\");
            sb.Append(strRegKeySection);
            if (!strRegKeySection.EndsWith(@"\"))
                sb.Append(@"\");
            sb.Append("MRU");
            string strMRURegKey = sb.ToString();

            GC.KeepAlive(this);
            return strMRURegKey;
        }
        #endregion

        private void InitializeComponent()
        {
        }
    }
}
