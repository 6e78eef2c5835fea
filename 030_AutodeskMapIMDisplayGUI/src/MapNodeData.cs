namespace Autodesk.Map.IM.Display.GUI
{
    using System;
    using System.Collections.ObjectModel;

    using Autodesk.Map.IM.Display.DisplayModelManagement;
    using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;

    /// <summary>
    /// A map of the edited display model as a tree node. The name is edited on the node and written
    /// into the map when the model is saved; the window settings are written into the map's
    /// definition at once. The children are the layers in the order of the active view.
    /// </summary>
    public class MapNodeData : NotifyChangeData, INodeSelected
    {
        private string mapName;
        private bool isSelectedState;
        private ObservableCollection<INodeSelected> childNodes = new ObservableCollection<INodeSelected>();

        public MapNodeData(IDisplayModelMap map)
        {
            if (map == null)
            {
                throw new ArgumentNullException("map");
            }

            this.Map = map;
            this.mapName = map.NodeName;
        }

        public IDisplayModelMap Map { get; private set; }

        public string MapName
        {
            get
            {
                return this.mapName;
            }

            set
            {
                this.mapName = value;
                this.OnPropertyChanged("MapName");
            }
        }

        public ObservableCollection<INodeSelected> ChildNodes
        {
            get
            {
                return this.childNodes;
            }

            set
            {
                this.childNodes = value;
                this.OnPropertyChanged("ChildNodes");
            }
        }

        public bool IsSelectedState
        {
            get
            {
                return this.isSelectedState;
            }

            set
            {
                this.isSelectedState = value;
                this.OnPropertyChanged("IsSelectedState");
            }
        }

        public WindowStatusTypeWindowState WindowState
        {
            get { return this.WindowStatus.WindowState; }
            set { this.WindowStatus.WindowState = value; }
        }

        public double X
        {
            get { return this.WindowStatus.Left; }
            set { this.WindowStatus.Left = value; }
        }

        public double Y
        {
            get { return this.WindowStatus.Top; }
            set { this.WindowStatus.Top = value; }
        }

        public double Width
        {
            get { return this.WindowStatus.Width; }
            set { this.WindowStatus.Width = value; }
        }

        public double Height
        {
            get { return this.WindowStatus.Height; }
            set { this.WindowStatus.Height = value; }
        }

        private WindowStatusType WindowStatus
        {
            get
            {
                if (this.Map.Definition.WindowStatus == null)
                {
                    this.Map.Definition.WindowStatus = DefaultDisplayModelCreator.DefaultWindowStatus;
                }

                return this.Map.Definition.WindowStatus;
            }
        }

        /// <summary>The node's own map, carrying the edited name.</summary>
        public IDisplayModelMap SaveToDisplayModelMap()
        {
            this.Map.NodeName = this.mapName;
            return this.Map;
        }

        /// <summary>A copy of the map (its layers copied too) that keeps the map's resource id and carries the edited name.</summary>
        public IDisplayModelMap SaveToNewDisplayModelMap()
        {
            var copy = (IDisplayModelMap)((ICloneable)this.Map).Clone();
            copy.SetResourceId(this.Map.ResourceId);
            copy.NodeName = this.mapName;
            return copy;
        }
    }
}
