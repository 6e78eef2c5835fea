/*
 * Builds one bindable edit item per instrument from a calculation project's active observation
 * groups, and keeps a dictionary from item ID to item alongside the list. The dictionary is filled
 * and emptied only through the insert and remove hooks, which keeps the list and the by-ID indexer
 * in step. Replacing an item by index is refused. Groups with no instrument share one coordinate
 * item under ID -1. IsUpdateValuesSet tells callers whether any item carries a new value.
 */
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Util;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer
{
    internal class UpdateStandardDeviations : BindingListBase<IUpdateStandardDeviationItem>
    {
        /// <summary>
        /// Holds to database connection
        /// </summary>
        private readonly TBConnection connection;

        /// <summary>
        /// Holds the survey calculation project
        /// </summary>
        private readonly SurveyCalculationProject surCalculationProject;

        /// <summary>
        /// Holds the instruments
        /// </summary>
        private readonly SurveyInstruments surInstruments;

        /// <summary>
        /// The dictionary that holds the UpdateStandardDeviationItems
        /// </summary>
        private readonly Dictionary<long, IUpdateStandardDeviationItem> dictionary;

        /// <summary>
        /// Loads alll instruments and create the UpdateStandardDeviationItems
        /// </summary>
        internal UpdateStandardDeviations(TBConnection connection, SurveyCalculationProject surCalculationProject,
                                          SurveyInstruments surInstruments)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            if (surCalculationProject == null)
            {
                throw new ArgumentNullException("surCalculationProject");
            }
            if (surInstruments == null)
            {
                throw new ArgumentNullException("surInstruments");
            }
            this.connection = connection;
            this.surCalculationProject = surCalculationProject;
            this.surInstruments = surInstruments;
            // The dictionary has to exist before LoadList, because each Add there goes through
            // OnInsertComplete, which writes into it.
            dictionary = new Dictionary<long, IUpdateStandardDeviationItem>();
            LoadList();
        }

        /// <summary>
        /// Gets a value indicating if any of the items has changed standard deviations
        /// </summary>
        public bool IsUpdateValuesSet
        {
            get
            {
                bool isValuesSet = false;
                // Stops at the first item with an entered value; an empty list gives false.
                foreach (IUpdateStandardDeviationItem item in this)
                {
                    if (item.IsUpdateValuesSet)
                    {
                        isValuesSet = true;
                        break;
                    }
                }

                return isValuesSet;
            }
        }


        /// <summary>
        /// Loads the infos using the passed observation group and instrument collection
        /// </summary>
        private void LoadList()
        {
            // FID lookup for the instruments; Dictionary.Add throws if two instruments share an
            // FID.
            var instrumentDict = new Dictionary<long, SurveyInstrument>(surInstruments.Count);
            foreach (SurveyInstrument surInstrument in surInstruments)
            {
                instrumentDict.Add(surInstrument.FID, surInstrument);
            }

            foreach (SurveyObservationGroup surObsGroup in surCalculationProject.ObservationGroups)
            {
                // Inactive groups contribute neither an item nor a group.
                if (surObsGroup.Active)
                {
                    long surInstrumentID = surObsGroup.InstrumentFID;
                    // long.MinValue marks a group without an instrument. Mapping it to -1 matches
                    // UpdateStandardDeviationCoordinate.ID, the key OnInsertComplete stores that
                    // item under.
                    if (surInstrumentID == long.MinValue)
                    {
                        surInstrumentID = -1; // -1 is marked as coordinates,instrument is not part of the instrument dictionary
                    }

                    // add the instrument when it's not part of the dictionary already
                    if (!dictionary.ContainsKey(surInstrumentID))
                    {
                        // it's special because we want all transformations updated at once
                        if (surInstrumentID == -1)
                        {
                            // Only the first instrument-less group creates the coordinate item;
                            // later ones reach the else branch and are added to it.
                            IUpdateStandardDeviationItem item = new UpdateStandardDeviationCoordinate();
                            item.AddObservationGroup(surObsGroup);
                            Add(item);
                        }
                        else
                        {
                            // Throws KeyNotFoundException if the group's instrument is not among
                            // surInstruments.
                            SurveyInstrument surInstrument = instrumentDict[surInstrumentID];
                            IUpdateStandardDeviationItem item = null;
                            // Instrument types other than these three yield no item, so their
                            // groups are dropped. Since nothing is stored under that FID, each
                            // further group of the same instrument comes back here and is dropped
                            // too.
                            switch (surInstrument.Type)
                            {
                                case SurveyInstrumentType.Tachymeter:
                                    item = new UpdateStandardDeviationTachymeter(surInstrument, connection);
                                    break;
                                case SurveyInstrumentType.Gnss:
                                    item = new UpdateStandardDeviationTransformation(surInstrument, connection);
                                    break;
                                case SurveyInstrumentType.ControlDistance:
                                    item = new UpdateStandardDeviationControlDistance(surInstrument, connection);
                                    break;
                            }
                            if (item != null)
                            {
                                item.AddObservationGroup(surObsGroup);
                                Add(item);
                            }
                        }
                    }
                    else
                    {
                        // Each item decides by group type whether to keep an added group. For
                        // example, the coordinate item keeps only levelling and trigonometrical
                        // height difference groups, as its height group.
                        IUpdateStandardDeviationItem item = dictionary[surInstrumentID];
                        item.AddObservationGroup(surObsGroup);
                    }
                }
            }
        }

        /// <summary>
        /// Access to a detail item by index
        /// </summary>
        public IUpdateStandardDeviationItem this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                base[index] = value;
            }
        }

        /// <summary>
        /// Access to a detail item by id
        /// </summary>
        /// <remarks>If the id is not found, null is returned</remarks>
        public IUpdateStandardDeviationItem this[long id]
        {
            get
            {
                IUpdateStandardDeviationItem item;
                // TryGetValue leaves item null on a miss, so unknown IDs yield null rather than an
                // exception.
                dictionary.TryGetValue(id, out item);
                return item;
            }
        }

        /// <summary>
        /// Values may be edited in place, but the set of items is fixed to what LoadList built: no
        /// new rows and no removals.
        /// </summary>
        public override bool AllowEdit
        {
            get { return true; }
        }

        public override bool AllowNew
        {
            get { return false; }
        }

        public override bool AllowRemove
        {
            get { return false; }
        }

        protected override void OnRemoveComplete(int index, IUpdateStandardDeviationItem value)
        {
            base.OnRemoveComplete(index, value);
            // Removes by the item's ID, the same key OnInsertComplete used.
            dictionary.Remove(value.ID);
        }

        protected override void OnSetComplete(int index, IUpdateStandardDeviationItem oldValue,
                                              IUpdateStandardDeviationItem newValue)
        {
            // No hook moves a replaced item's dictionary entry, so replacement is refused
            // outright.
            throw new System.NotSupportedException();
        }

        protected override void OnInsertComplete(int index, IUpdateStandardDeviationItem value)
        {
            base.OnInsertComplete(index, value);
            // Dictionary.Add throws on a repeated ID; LoadList avoids that by checking ContainsKey
            // before creating an item.
            dictionary.Add(value.ID, value);
        }
    }
}
