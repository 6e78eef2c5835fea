// Stand-in for the survey module's record lists: the stored rows of one table that a condition selects, edited in memory (added, removed, changed) until saved.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.Util;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public abstract class SurveyDataObjectList<T> : BindingListBase<T> where T : SurveyDataObject
    {
        /// <summary>Stored rows removed from the list; Save deletes them.</summary>
        private readonly List<T> removed = new List<T>();

        private Predicate<T> match;

        private bool loading;

        protected SurveyDataObjectList(TBConnection connection)
        {
            Connection = connection;
        }

        public TBConnection Connection { get; }

        /// <summary>True while rows were added, removed or changed and not saved.</summary>
        public bool Modified
        {
            get { return removed.Count > 0 || this.Any(item => item.New || item.Changed); }
        }

        /// <summary>Fills the list with the stored rows the condition selects, in FID order.</summary>
        protected void Load(Predicate<T> condition)
        {
            match = condition;
            loading = true;
            try
            {
                Clear();
                removed.Clear();
                foreach (T item in SurveyDataObject.Select(Connection, condition))
                {
                    Add(item);
                }
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>Called for a row added by the caller (not by loading): it joins what the list belongs to.</summary>
        protected virtual void OnAdded(T item)
        {
        }

        protected override void OnInsertComplete(int index, T value)
        {
            base.OnInsertComplete(index, value);
            removed.Remove(value);
            if (!loading)
            {
                OnAdded(value);
            }
        }

        protected override void OnRemoveComplete(int index, T value)
        {
            base.OnRemoveComplete(index, value);
            if (!value.New)
            {
                removed.Add(value);
            }
        }

        /// <summary>Deletes the removed rows and stores the new and changed ones.</summary>
        public virtual void Save()
        {
            foreach (T item in removed)
            {
                item.Delete();
            }

            removed.Clear();
            foreach (T item in this.Where(item => item.New || item.Changed).ToList())
            {
                item.Save();
            }
        }

        /// <summary>Saves the list as one unit: when a row fails, the rows stored before it are stored back as they were.</summary>
        public void SaveInTransaction()
        {
            List<T> touched = removed.Concat(this.Where(item => item.New || item.Changed)).ToList();
            Dictionary<long, bool> wasStored = touched.ToDictionary(item => item.FID, item => !item.New);
            List<T> before = touched.Where(item => wasStored[item.FID]).Select(item => (T)SurveyDataObject.Load(typeof(T), Connection, item.FID)).ToList();
            try
            {
                Save();
            }
            catch
            {
                foreach (T item in touched.Where(item => !wasStored[item.FID]))
                {
                    item.Delete();
                }

                foreach (T item in before)
                {
                    item.Save();
                }

                throw;
            }
        }

        /// <summary>Drops the unsaved edits: the list holds the stored rows again.</summary>
        public void Reset()
        {
            Load(match);
        }
    }
}
