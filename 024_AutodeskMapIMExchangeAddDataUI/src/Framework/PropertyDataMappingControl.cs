/*
 * Lets the user map values of one source property onto values of one target property, and keeps
 * the result as an expression. SetSourcePropertyList and SetTargetPropertyList fill the
 * RangeTableUtil and two shared static converter dictionaries. ShowDialog then binds the range
 * table's ValueMapping to either a domain mapping dialog or a free value mapping dialog, and the
 * edited mapping is read back through ExpressionValue. ShowDialog picks the dialog and the column
 * headers from the lists and names as they stand when it is called, so these must be set first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Map.IM.Exchange.AddData.UI;
using Autodesk.Map.IM.Exchange.AddData.UI.Converters;
using Autodesk.Map.IM.Exchange.AddData.Utils;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Tools.Extensions;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Framework
{
    public class PropertyDataMappingControl : IPropertyMappingControl
    {
        /// <summary>
        /// Holds the source list, the digital flags, the property name and the value mapping the
        /// dialogs edit; several members of this class only forward to it.
        /// </summary>
        private RangeTableUtil _rangeTableUtil = new RangeTableUtil();
        private string _sourcePropertyName;
        private string _targetPropertyName;
        private string _sourcePropertyDisplayName;
        private string _targetPropertyDisplayName;
        /// <summary>
        /// Target domain values as strings; when it is not empty, ShowDialog opens the domain
        /// mapping dialog instead of the free value mapping dialog.
        /// </summary>
        private List<string> _targetDomain = new List<string>();
        public Uri IconUri { get; set; }



        /// <summary>
        /// Reading asks the range table to serialise its current mapping, and writing hands the
        /// text to the range table to parse, so the expression and the mapping always come from the
        /// same object.
        /// </summary>
        public string ExpressionValue
        {
            get { return _rangeTableUtil.WriteExpression(); }
            set { _rangeTableUtil.ReadExpression(value); }
        }

        public void SetSourcePropertyList(IEnumerable properties)
        {
            #region
            //Adds support to DomainEntries in Source Property List
            SourceStringMappingConverter.MappingDictionary.Clear();
            // The shared source converter dictionary was emptied just above, so it only describes
            // the latest list. For domain entries the range table receives the numeric IDs, while
            // the converter maps each ID to its display value: an entry with ID 3 and value
            // "Steel" stores 3 and shows "Steel".
            if (properties != null && properties is DomainEntries)
            {
                List<long> domainIDs = new List<long>();
                foreach (DomainEntry source in properties)
                {
                    domainIDs.Add(source.ID);
                    SourceStringMappingConverter.MappingDictionary.Add(source.ID, source.Value);
                }
                _rangeTableUtil.SetSourceList(domainIDs);
            }
            else
            {
                // Other lists are keyed by their string form, each value mapping to itself, and
                // the original enumerable is passed on unchanged, even when it is null.
                if (properties != null)
                {
                    foreach (var source in properties)
                    {
                        string strSource = source.ToString();
                        SourceStringMappingConverter.MappingDictionary.Put(strSource, strSource);
                    }
                }
                _rangeTableUtil.SetSourceList(properties);
            }
            #endregion
        }


        public void SetTargetPropertyList(IEnumerable properties)
        {
            // The domain list and the static target converter are both cleared first, so a null
            // list leaves them empty and ShowDialog falls back to the value mapping dialog.
            _targetDomain.Clear();
            StringMappingConverter.MappingDictionary.Clear();
            if (properties == null)
                return;
            

            if (properties is DomainEntries)
            {
                // Domain entries keep only their display values for the dialog, while the
                // converter maps each ID to its value.
                foreach (DomainEntry domain in properties)
                {
                    _targetDomain.Add(domain.Value);
                    StringMappingConverter.MappingDictionary.Add(domain.ID, domain.Value);
                }
            }
            else
            {
                foreach (var domain in properties)
                {
                    string strDomain = domain.ToString();
                    _targetDomain.Put(strDomain);
                    StringMappingConverter.MappingDictionary.Put(strDomain, strDomain);
                }
            }
        }
        public bool SourceIsDigital
        {
            get { return _rangeTableUtil.SourceIsDigital; }
            set { _rangeTableUtil.SourceIsDigital = value; }
        }

        public bool TargetIsDigital
        {
            get { return _rangeTableUtil.TargetIsDigital; }
            set { _rangeTableUtil.TargetIsDigital = value; }
        }

        public string SourcePropertyName
        {
            get { return _sourcePropertyName; }
            set { _sourcePropertyName = value; }
        }

        public string TargetPropertyName
        {
            get { return _targetPropertyName; }
            set { _targetPropertyName = value; }
        }

        /// <summary>
        /// Display names fall back to the plain property name when they are unset or empty;
        /// ShowDialog uses them as grid column headers.
        /// </summary>
        public string SourcePropertyDisplayName
        {
            get { return string.IsNullOrEmpty(_sourcePropertyDisplayName) ? _sourcePropertyName : _sourcePropertyDisplayName; }
            set { _sourcePropertyDisplayName = value; }
        }

        public string TargetPropertyDisplayName
        {
            get { return string.IsNullOrEmpty(_targetPropertyDisplayName) ? _targetPropertyName : _targetPropertyDisplayName; }
            set { _targetPropertyDisplayName = value; }
        }

      

        public bool ShowDialog()
        {
            // The range table is told which source property it maps before either dialog binds to
            // its ValueMapping.
            _rangeTableUtil.PropertyName = _sourcePropertyName;
            bool isOK = true;
            if (_targetDomain.Count > 0)
            {
                DomainMappingDialog dmDialog = new DomainMappingDialog();
                dmDialog.Title = Properties.Resources.TitleDomainMapping;
                dmDialog.DataContext = _rangeTableUtil.ValueMapping;
                dmDialog.DomainMappingGrid.Columns[0].Header = SourcePropertyDisplayName;
                dmDialog.DomainMappingGrid.Columns[1].Header = TargetPropertyDisplayName;
                dmDialog.Domain = _targetDomain;
                //must set Owner to be able to send out an modal dialog.
                dmDialog.Owner = AddDataDialog.CurrentInstance;
                // Here the dialog result decides the return value. The domain list is cleared
                // afterwards, so showing the domain dialog again needs another
                // SetTargetPropertyList call.
                isOK= Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(dmDialog).Value;
                _targetDomain.Clear();
            }
            else
            {
                DataMappingDialog tvmDialog = new DataMappingDialog();
                tvmDialog.Title = Properties.Resources.TitleValueMapping;
                tvmDialog.DataContext = _rangeTableUtil.ValueMapping;
                tvmDialog.DataMappingGrid.Columns[0].Header = SourcePropertyDisplayName;
                tvmDialog.DataMappingGrid.Columns[1].Header = TargetPropertyDisplayName;
                //must set Owner to be able to send out an modal dialog.
                tvmDialog.Owner = AddDataDialog.CurrentInstance;
                // The value mapping dialog's result is ignored, so this branch always reports
                // true.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(tvmDialog);
            }
            return isOK;
        }
    }
}
