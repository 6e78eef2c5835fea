using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using ComponentModelAlias = System.ComponentModel;
using CollectionsAlias = System.Collections;
using GenericAlias = System.Collections.Generic;
using Autodesk.Map.IM.Modules.Survey.API.Util;
using APIExceptionsAlias = Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using static Autodesk.Map.IM.Modules.Survey.Client.Settings.FieldCodeListManager;
using Data = Autodesk.Map.IM.Data;
using log4net;
using Autodesk.Map.IM.Data.Provider;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer
{
    using Exception = System.Exception;
	/// <summary>
    /// This class provides methods to maintain the FC tables
	/// </summary>
	public class FieldCodeManageLayer
	{
		#region Class Members

		Data.TBConnection connection;

		SurveyFieldCodeLists surveyFieldCodeLists;
        SurveyFieldCodeList surveyFieldCodeList;
        SurveyFieldCodes surveyFieldCodes;
        SurveyFieldCodeDistributions surveyFieldCodeDistributions;

        BindingListBase<SurveyFieldCode> collectionFieldCodes;
        BindingListBase<SurveyFieldCodeDistribution> collectionFieldCodeDistributions;
        #endregion

        #region Constructor
        public FieldCodeManageLayer(Data.TBConnection connection)
		{

			if(connection == null)
				throw new ArgumentNullException("connection");

			this.connection = connection;

			// The field code lists are shared through the application data object. The first
			// manager creates them with its own connection, and later managers reuse that
			// instance.
			SurveyApplication application = WeakSingleton<SurveyApplication>.Instance;

			if (application.DataObject.SurveyFieldCodeLists == null)
			{
				application.DataObject.SurveyFieldCodeLists = new SurveyFieldCodeLists(connection);
			}

			this.surveyFieldCodeLists = application.DataObject.SurveyFieldCodeLists;
		}

		#endregion

		#region Properties
		public SurveyFieldCodeLists FieldCodeLists
		{
			get { return surveyFieldCodeLists; }
		}

		public SurveyFieldCodeList FieldCodeList
		{
			get { return surveyFieldCodeList; }
			set
			{
                // Only lists from the shared collection are accepted, so saves go through the same
                // objects. Null is allowed and clears the selection.
                if (value != null && !surveyFieldCodeLists.Contains(value))
                {
                    throw new ArgumentException("Survey Field Code List item is not an item " +
                        "from the FieldCodeLists collection.");
                }

                surveyFieldCodeList = value;

                // Changing the selected list always reloads both bound collections, and any
                // unsaved field code edits for the previous list are no longer tracked by
                // Modified.
                this.LoadCollections();
            }
		}

		public BindingListBase<SurveyFieldCode> FieldCodes
        {
            get { return collectionFieldCodes; }
        }

        public BindingListBase<SurveyFieldCodeDistribution> FieldCodeDistributions
        {
            get { return collectionFieldCodeDistributions; }
        }
		
		public bool Modified
		{
			get
			{
                if ((surveyFieldCodeList != null) && (surveyFieldCodeList.Changed))
				{
					return true;
				}

				if ((surveyFieldCodes != null) && (surveyFieldCodes.Modified))
				{
					return true;
				}

				return (surveyFieldCodeDistributions != null) && surveyFieldCodeDistributions.Modified;
			}
		}
		#endregion

		#region Methods
        private void LoadCollections()
        {
            // The same BindingListBase instances are cleared and reused, so controls bound to
            // FieldCodes keep their binding across list changes.
            if (collectionFieldCodes == null)
			{
                collectionFieldCodes = new BindingListBase<SurveyFieldCode>();
			}
			else
			{
				collectionFieldCodes.Clear();
			}

            if (collectionFieldCodeDistributions == null)
			{
                collectionFieldCodeDistributions = new BindingListBase<SurveyFieldCodeDistribution>();
			}
			else
			{
                collectionFieldCodeDistributions.Clear();
			}

            if (surveyFieldCodeList != null)
			{
				try
				{
                    this.surveyFieldCodes = surveyFieldCodeList.SurveyFieldCodes;
				}
				catch (Exception e)
				{
					// Only data-layer failures are wrapped in LoadFieldCodeException; other
					// exceptions pass through unchanged.
					if (!SurveyExceptionUtil.IsDataException(e))
					{
						throw;
					}

					throw new LoadFieldCodeException(e);
				}

				try
				{
                    this.surveyFieldCodeDistributions = new SurveyFieldCodeDistributions(connection, surveyFieldCodeList);
				}
				catch (Exception e)
				{
					if (!SurveyExceptionUtil.IsDataException(e))
					{
						throw;
					}

					throw new LoadFieldCodeException(e);
				}
                foreach (SurveyFieldCode fieldCode in surveyFieldCodes)
				{
                    collectionFieldCodes.Add(fieldCode);
				}

                foreach (SurveyFieldCodeDistribution fieldCodeDistribution in surveyFieldCodeDistributions)
				{
					// Distributions with no point distribution object are loaded but not shown, so
					// they remain in the saved set without appearing in the UI.
					if (fieldCodeDistribution.PointDistributionObject != null)
					{
                        collectionFieldCodeDistributions.Add(fieldCodeDistribution);
					}
				}
			}
			else
			{
                // Both are reset when no list is selected, so Modified and Save ignore the earlier
                // list. The Contains and Add methods then fail on the null collections.
                surveyFieldCodes = null;
                surveyFieldCodeDistributions = null;
			}
        }

		/// <summary>
		/// Creates and starts a new transaction.
		/// Then saves the changed value, if any, within a transaction.
		/// </summary>
		public virtual void SaveInTransaction()
		{
			Data.Provider.Transaction transaction = null;

			try
			{
				// The transaction is opened on the same connection that the collections use, so
				// Save runs inside it.
				transaction = connection.BeginTransaction();

				this.Save();

				transaction.Commit();
			}
            catch (APIExceptionsAlias.SurveyDataException)
			{
				//if the error was the result of duplicated objects being 
				//inserted.
				try
				{
					// When a SurveyDataException occurs, the transaction is committed, not rolled
					// back, so writes made before the failure are kept. The exception is still
					// rethrown.
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
				catch (Exception ex)
				{
					// A failed commit is only logged, so the caller sees the original
					// SurveyDataException. The message uses FieldCodeList, which must not be null
					// here.
					ILog logger = LogManager.GetLogger(typeof(FieldCodeManageLayer));

					logger.Error(string.Format(Properties.Resources.LogSaveFieldCodeListFailed,
                        this.FieldCodeList.Name + "FID: " + this.FieldCodeList.FID), ex);
				}
				
				throw;
			}
			catch
			{
				if (transaction != null)
				{
					try
					{
						// A rollback failure is ignored so that it does not replace the original
						// exception.
						transaction.Rollback();
					}
					catch
					{
						//eat any exception here. Bubble up the original exception.
					}
				}

				throw;
			}
		}

        /// <summary>
        /// Saves the changes
        /// </summary>
        public void Save()
        {
            // The order is fixed: lists first, then field codes, then distributions.
            if (surveyFieldCodeLists != null)
            {
                surveyFieldCodeLists.Save();
            }

            if (surveyFieldCodes != null)
            {
                surveyFieldCodes.Save();
            }

            if (surveyFieldCodeDistributions != null)
            {
                surveyFieldCodeDistributions.Save();

            }
        }

		public bool ContainsFieldCode(string fieldCode)
		{
			if (string.IsNullOrEmpty(fieldCode))
			{
				throw new ArgumentNullException("fieldCode");
			}

			// A code that is not found gives null, so this method returns false. It needs a
			// selected list, because surveyFieldCodes is null otherwise.
			return this.surveyFieldCodes[fieldCode] != null;
		}

		public SurveyFieldCode AddFieldCode(string newFieldCode)
		{
			if (string.IsNullOrEmpty(newFieldCode))
			{
				throw new ArgumentNullException("newFieldCode");
			}

			//check if the field code already exist, raise exception if exists
            if (surveyFieldCodes[newFieldCode] != null)
			{
				throw new ArgumentException(Properties.Resources.ExceptionMsgFieldcodeAlreadyExists);
			}

            // The code is added both to the data collection, so it is saved, and to the bound
            // list, so it is shown.
            SurveyFieldCode fieldCode = surveyFieldCodes.AddNew();
            fieldCode.FieldCode = newFieldCode;
			//make sure the new field code is added to the field code collection
            collectionFieldCodes.Add(fieldCode);

            return fieldCode;
		}

		public void RemoveFieldCode(SurveyFieldCode surveyFieldCode)
		{
			if (surveyFieldCode == null)
			{
				throw new ArgumentNullException("surveyFieldCode");
			}

            // Removal affects both collections; linked distributions are then removed so none
            // keeps the deleted code's FID.
            surveyFieldCodes.Remove(surveyFieldCode);
            collectionFieldCodes.Remove(surveyFieldCode);

            // Matches are copied to a separate list first, because removing items while
            // enumerating surveyFieldCodeDistributions would change that collection during the
            // loop.
            GenericAlias.List<SurveyFieldCodeDistribution> items = new GenericAlias.List<SurveyFieldCodeDistribution>();

            //find any distribution that links to this code
            foreach (SurveyFieldCodeDistribution item in surveyFieldCodeDistributions)
            {
                if (item.FieldCodeFid == surveyFieldCode.FID)
                {
                    items.Add(item);
                }
            }

            //if the code is linked to distributions, remove them from the collections
            if (items.Count > 0)
            {
                foreach (SurveyFieldCodeDistribution item in items)
                {
                    surveyFieldCodeDistributions.Remove(item);
                    collectionFieldCodeDistributions.Remove(item);
                }
            }
		}


		public SurveyFieldCodeDistribution AddFieldCodeDistribution(string newFieldCode)
		{
			if (string.IsNullOrEmpty(newFieldCode))
			{
				throw new ArgumentNullException("newFieldCode");
			}

			SurveyFieldCodeDistribution newDistribution = null;

			//determine if the fieldcode already exist
            if (surveyFieldCodes[newFieldCode] != null)
			{
				//check if any distribution item has the same field code
                foreach (SurveyFieldCodeDistribution existingDistribution in surveyFieldCodeDistributions)
				{
					//if it does, check if the distribution value is blank
					if (newFieldCode.Equals(existingDistribution.FieldCode))
					{
						// A distribution that already has a point distribution is not reused; the
						// search stops and a new distribution is created.
						if(existingDistribution.PointDistributionObject != null)
						{
							break;
						}

						// A blank distribution for this code is reused instead of adding a second
						// record with the same code.
						newDistribution = existingDistribution;
						break;
					}
				}
			}

			//if we couldn't find a blank distribution item with the same field code, create one.
			if (newDistribution == null)
			{
                // A new distribution is added to the data collection before FieldCode is set, so
                // the assignment is tracked as a change on a collection member.
                newDistribution = SurveyFieldCodeDistribution.Create(connection);
				//make sure the new distribution is added to the distribution collection
                surveyFieldCodeDistributions.Add(newDistribution);
				//set the fieldcode of the distribution item
				newDistribution.FieldCode = newFieldCode;
			}
			//make sure the new distribution is added to the list even if the field code already exist
            collectionFieldCodeDistributions.Add(newDistribution);

			//make sure the new field code is added to the collection.
            if(!collectionFieldCodes.Contains(newDistribution.FieldCodeObject))
            {
                collectionFieldCodes.Add(newDistribution.FieldCodeObject);
            }

			return newDistribution;
		}

		public void RemoveFieldCodeDistribution(SurveyFieldCodeDistribution surveyFieldCodeDistribution)
		{
			if (surveyFieldCodeDistribution == null)
			{
				throw new ArgumentNullException("surveyFieldCodeDistribution");
			}

			//check how many distribution items are using this code
			int i = 0;
            // Counting stops at two, because the branch below only needs to know whether more than
            // one distribution shares the field code.
            foreach (SurveyFieldCodeDistribution distribution in surveyFieldCodeDistributions)
			{
				if (distribution.FieldCodeFid == surveyFieldCodeDistribution.FieldCodeFid)
				{
					i++;
				}

				if (i > 1)
				{
					break;
				}
			}
			//if there are more than one distribution item using this code, we need to remove the actual distribution (in_point_dist) record.
			//otherwise we only need to clear it's distribution value. But still need to make sure the distribution item is added to the modified
			//list otherwise it will not get removed when FC table gets updated.
			if(i > 1)
			{
                // When another distribution still uses the code, this record is deleted outright.
                surveyFieldCodeDistributions.Remove(surveyFieldCodeDistribution);
			}
			else
			{
				// When this is the last distribution for the code, the record is kept but cleared,
				// so the code stays linked. Tolerances are cleared as well.
				surveyFieldCodeDistribution.RemovePointDistributionObject();

				//make sure tolerance is set to null aswell
				surveyFieldCodeDistribution.Tolerances = null;
			}

            // In both cases the distribution leaves the bound list, which shows only distributions
            // that have a point distribution.
            collectionFieldCodeDistributions.Remove(surveyFieldCodeDistribution);
		}

		#endregion
	}
}
