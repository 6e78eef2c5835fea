using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;

namespace Autodesk.Map.IM.Plot.Api
{
    //=============================================================================================================

    using System;
    using System.Runtime.InteropServices;
    using System.IO;

    /// <summary>Implements a helper that imports a DWG file as a block into a given destination database.</summary>
    public class PltDwgBlockImporter
    {
        #region Creation and disposal

        /// <summary>Creates a new importer whose import operation loads the DWG from the named file.</summary>
        /// <param name="fileName">The path to the DWG file.</param>
        /// <exception cref="ArgumentNullException">fileName is NULL</exception>
        /// <exception cref="ArgumentException">fileName is an empty string</exception>
        public PltDwgBlockImporter(string fileName)
        {
            if (null == fileName) throw new ArgumentNullException("fileName");
            // A null fileName has already been rejected above, so this check only catches the
            // empty string.
            if (String.IsNullOrEmpty(fileName)) throw new ArgumentException("Parameter must not be an empty string", "fileName");
            this.fileName = fileName;
        }

        #endregion

        #region Methods
        #region Drawing import

        /// <summary>Reads the DWG file and inserts its contents as a new block into the destination database.</summary>
        /// <param name="blockName">The block name, or the pattern for it if nameIsPattern is set.</param>
        /// <param name="nameIsPattern">Whether a counter may be appended to find an unused block name.</param>
        /// <param name="destinationDB">The database receiving the block; it must have an active transaction.</param>
        /// <param name="insertingHandler">An optional handler that may cancel the insertion.</param>
        /// <returns>The id of the new block, or ObjectId.Null if the handler cancelled the insertion.</returns>
        public ObjectId InsertDwgAsBlock(string blockName, bool nameIsPattern, Database destinationDB, BlockInsertingHandler insertingHandler)
        {
            if (null == destinationDB) throw new ArgumentNullException("destinationDB");
            if (null == blockName) throw new ArgumentNullException("blockName");
            if (String.IsNullOrEmpty(blockName)) throw new ArgumentException("Parameter must not be an empty string", "blockName");

            // this method assumes an active transaction exists in the destination database
            TransactionManager transMgr = destinationDB.TransactionManager;
            // GetObject and Insert rely on the caller's transaction, and the new block is
            // committed or rolled back with it.
            if (null == transMgr.TopTransaction) throw new InvalidOperationException("No active transaction found");

            // open the block table for reading
            BlockTable blockTable = (BlockTable)transMgr.GetObject(destinationDB.BlockTableId, OpenMode.ForRead, false, false);
            string blockNameCandidate = blockName;
            // Numbering starts at 1, so the first alternative name gets the suffix "_1".
            int disambiguator = 1; // some value that is updated if necessary
            for (;;)
            {
                // The check runs on every candidate, because a suffix can push a name that was
                // valid on its own past the symbol name limit.
                if (!PltApiUtils.IsSymbolNameValid(blockNameCandidate)) throw new ArgumentException("The parameter does not denote a valid block name and/or cannot be used as a pattern for a valid block name - make sure, the pattern isn't too long already", "blockName");
                // The block table stays open for reading only. The name is only reserved once
                // Insert creates the block further down.
                if (!blockTable.Has(blockNameCandidate)) break; // found an available name
                if (!nameIsPattern) throw new ArgumentException(String.Format("A block named '{0}' already exists", blockNameCandidate), "blockName");
                // Suffixes are always applied to the original blockName, never stacked on the
                // previous candidate. For example, if "Logo" and "Logo_1" already exist, the loop
                // tries "Logo_1" and then "Logo_2". InvariantCulture keeps the counter's digits
                // the same on every locale.
                blockNameCandidate = String.Format(CultureInfo.InvariantCulture, "{0}_{1}", blockName, disambiguator);
                ++disambiguator;
            }

            // open and read the external drawing
            using (Database source = new Database(false /* don't build a default drawing */, false /* don't read in all objects right away */))
            {
                try
                {
                    // Passing FileShare.ReadWrite lets the file be read while another process
                    // still has it open.
                    source.ReadDwgFile(fileName, FileShare.ReadWrite, true, ""); // this does not require a transaction
                    if (null != insertingHandler)
                    {
                        // If the handler returns false, no block is created and ObjectId.Null goes
                        // back to the caller. The source database is still disposed by the using
                        // block.
                        if (!insertingHandler(source)) return ObjectId.Null;
                    }
                    // Only AutoCAD runtime errors thrown here or by ReadDwgFile become
                    // ExternalDwgNotReadableException. Other exceptions, including any thrown by
                    // the handler, pass through unchanged.
                    ObjectId blockId = destinationDB.Insert(blockNameCandidate, source, true);
                    return blockId;
                }
                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                {
                    // translate exception and rethrow
                    throw new ExternalDwgNotReadableException(ex);
                }
            }
        }

        #endregion
        #endregion

        #region Members
        private string fileName;
        #endregion
    }
}
