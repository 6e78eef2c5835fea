// Stand-in for the survey module's XML form of field code lists: each list with its field codes and distributions, written and read back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyFieldCodeListConvert
    {
        private const string ListsElement = "FieldCodeLists";
        private const string ListElement = "FieldCodeList";
        private const string FieldCodeElement = "FieldCode";
        private const string DistributionElement = "Distribution";

        private static readonly string[] FieldCodeValues =
        {
            "FieldCode", "DocumentPlaceholder", "FeatureClassName", "IdenticalPointSearch", "IdenticalPointSearchIdentifier",
            "IdenticalPointSearchPosition", "IdenticalPointSearchTolerance", "ExistingPointSearch", "ExistingPointSearchIdentifier",
            "ExistingPointSearchPosition", "ExistingPointSearchTolerance"
        };

        private static readonly string[] DistributionValues =
            new[] { "Tolerances", "RuleName", "DocumentPlaceholder", "FeatureClassName", "UseIdentifier", "UpdateCoordinate" }
            .Concat(Enumerable.Range(1, 10).SelectMany(i => new[] { "AttributeName" + i, "AttributeValue" + i })).ToArray();

        /// <summary>The lists as XML: a FieldCodeList element per list with its FieldCode and Distribution elements.</summary>
        public XmlDocument ExportToXml(SurveyFieldCodeList[] fieldCodeLists)
        {
            var document = new XmlDocument();
            XmlElement root = document.CreateElement(ListsElement);
            document.AppendChild(root);
            foreach (SurveyFieldCodeList list in fieldCodeLists)
            {
                XmlElement listElement = document.CreateElement(ListElement);
                listElement.SetAttribute("Name", list.Name);
                if (list.Description != null)
                {
                    listElement.SetAttribute("Description", list.Description);
                }

                foreach (SurveyFieldCode fieldCode in list.SurveyFieldCodes)
                {
                    listElement.AppendChild(Write(document, FieldCodeElement, fieldCode, FieldCodeValues));
                }

                foreach (SurveyFieldCodeDistribution distribution in list.SurveyFieldCodeDistributions.Where(d => d.PointDistributionObject != null))
                {
                    XmlElement element = Write(document, DistributionElement, distribution, DistributionValues);
                    element.SetAttribute("FieldCode", distribution.FieldCode);
                    listElement.AppendChild(element);
                }

                root.AppendChild(listElement);
            }

            return document;
        }

        /// <summary>New field code lists (not stored) from the XML; their field codes and distributions are stored with them.</summary>
        public SurveyFieldCodeList[] ImportFromXml(XmlDocument document, TBConnection connection)
        {
            var lists = new List<SurveyFieldCodeList>();
            if (document.DocumentElement == null || document.DocumentElement.Name != ListsElement)
            {
                return lists.ToArray();
            }

            foreach (XmlElement listElement in document.DocumentElement.GetElementsByTagName(ListElement))
            {
                SurveyFieldCodeList list = SurveyFieldCodeList.Create(connection);
                list.Name = listElement.GetAttribute("Name");
                list.Description = listElement.HasAttribute("Description") ? listElement.GetAttribute("Description") : null;
                foreach (XmlElement element in listElement.GetElementsByTagName(FieldCodeElement))
                {
                    Read(element, list.SurveyFieldCodes.AddNew(), FieldCodeValues);
                }

                foreach (XmlElement element in listElement.GetElementsByTagName(DistributionElement))
                {
                    SurveyFieldCodeDistribution distribution = SurveyFieldCodeDistribution.Create(connection);
                    list.SurveyFieldCodeDistributions.Add(distribution);
                    distribution.FieldCode = element.GetAttribute("FieldCode");
                    Read(element, distribution, DistributionValues);
                }

                lists.Add(list);
            }

            return lists.ToArray();
        }

        private static XmlElement Write(XmlDocument document, string name, object source, string[] properties)
        {
            XmlElement element = document.CreateElement(name);
            foreach (string property in properties)
            {
                object value = source.GetType().GetProperty(property).GetValue(source, null);
                if (value != null)
                {
                    element.SetAttribute(property, Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }

            return element;
        }

        private static void Read(XmlElement element, object target, string[] properties)
        {
            foreach (string property in properties)
            {
                if (element.HasAttribute(property))
                {
                    PropertyInfo info = target.GetType().GetProperty(property);
                    info.SetValue(target, Convert.ChangeType(element.GetAttribute(property), info.PropertyType, CultureInfo.InvariantCulture), null);
                }
            }
        }
    }
}
