namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// A message of the calculation: its level, its text and the elements (project, sessions,
    /// measures, points) it refers to. Two messages are equal when all three are equal, so the
    /// project keeps each message once.
    /// </summary>
    public class CalculationMessage
    {
        private readonly MessageLevel level;
        private readonly string text;
        private readonly List<KeyValuePair<long, ElementType>> elements = new List<KeyValuePair<long, ElementType>>();

        public CalculationMessage(MessageLevel level, string text)
        {
            this.level = level;
            this.text = text;
        }

        public MessageLevel Level
        {
            get { return level; }
        }

        public string Text
        {
            get { return text; }
        }

        /// <summary>Gets the referred elements, as pairs of element ID and element type.</summary>
        public ReadOnlyCollection<KeyValuePair<long, ElementType>> Elements
        {
            get { return elements.AsReadOnly(); }
        }

        /// <summary>Adds a referred element.</summary>
        public void InsertElements(long id, ElementType type)
        {
            elements.Add(new KeyValuePair<long, ElementType>(id, type));
        }

        public override bool Equals(object obj)
        {
            CalculationMessage other = obj as CalculationMessage;
            if (other == null || other.level != level || !String.Equals(other.text, text) || other.elements.Count != elements.Count)
            {
                return false;
            }
            for (int i = 0; i < elements.Count; i++)
            {
                if (!other.elements[i].Equals(elements[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            return level.GetHashCode() ^ (text == null ? 0 : text.GetHashCode()) ^ elements.Count;
        }

        public override string ToString()
        {
            return level + ": " + text;
        }
    }
}
