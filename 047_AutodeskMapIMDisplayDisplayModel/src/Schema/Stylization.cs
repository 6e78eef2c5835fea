using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Autodesk.Map.IM.Display.DisplayModelManagement.Schema
{
	//
	// Dieser Quellcode wurde automatisch generiert von xsd, Version=4.0.30319.1.
	//


	/// <remarks/>
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(SimpleSymbolDefinition))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(CompoundSymbolDefinition))]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class SymbolDefinitionBase
	{
		private string nameField;

		private string descriptionField;

		/// <remarks/>
		public string Name
		{
			get { return this.nameField; }
			set { this.nameField = value; }
		}

		/// <remarks/>
		public string Description
		{
			get { return this.descriptionField; }
			set { this.descriptionField = value; }
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class SimpleSymbolDefinition : SymbolDefinitionBase
	{
		private GraphicBase[] graphicsField;

		private ResizeBox resizeBoxField;

		private PointUsage pointUsageField;

		private LineUsage lineUsageField;

		private AreaUsage areaUsageField;

		private ParameterDefinition parameterDefinitionField;

		private ExtendedDataType extendedData1Field;

		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute(typeof(Image), IsNullable = false)]
		[System.Xml.Serialization.XmlArrayItemAttribute(typeof(Text), IsNullable = false)]
		[System.Xml.Serialization.XmlArrayItemAttribute(typeof(Path), IsNullable = false)]
		public GraphicBase[] Graphics
		{
			get { return this.graphicsField; }
			set { this.graphicsField = value; }
		}

		/// <remarks/>
		public ResizeBox ResizeBox
		{
			get { return this.resizeBoxField; }
			set { this.resizeBoxField = value; }
		}

		/// <remarks/>
		public PointUsage PointUsage
		{
			get { return this.pointUsageField; }
			set { this.pointUsageField = value; }
		}

		/// <remarks/>
		public LineUsage LineUsage
		{
			get { return this.lineUsageField; }
			set { this.lineUsageField = value; }
		}

		/// <remarks/>
		public AreaUsage AreaUsage
		{
			get { return this.areaUsageField; }
			set { this.areaUsageField = value; }
		}

		/// <remarks/>
		public ParameterDefinition ParameterDefinition
		{
			get { return this.parameterDefinitionField; }
			set { this.parameterDefinitionField = value; }
		}

		/// <remarks/>
		public ExtendedDataType ExtendedData1
		{
			get { return this.extendedData1Field; }
			set { this.extendedData1Field = value; }
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
	public class SimpleSymbolDefinition1 : SimpleSymbolDefinition
	{
		private string versionField;

		/// <remarks/>
		public SimpleSymbolDefinition1()
		{
			this.versionField = "2.4.0";
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string version
		{
			get { return this.versionField; }
			set { this.versionField = value; }
		}
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(Image))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(Text))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(Path))]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class GraphicBase
	{
		private string resizeControlField;

		/// <remarks/>
		public GraphicBase()
		{
			this.resizeControlField = "'ResizeNone'";
		}

		/// <remarks/>
		[System.ComponentModel.DefaultValueAttribute("'ResizeNone'")]
		public string ResizeControl
		{
			get { return this.resizeControlField; }
			set { this.resizeControlField = value; }
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class Image : GraphicBase
	{
		private object item1Field;

		private string sizeXField;

		private string sizeYField;

		private string sizeScalableField;

		private string angleField;

		private string positionXField;

		private string positionYField;

		private ExtendedDataType extendedData1Field;

		/// <remarks/>
		public Image()
		{
			this.sizeXField = "1.0";
			this.sizeYField = "1.0";
			this.sizeScalableField = "true";
			this.angleField = "0.0";
			this.positionXField = "0.0";
			this.positionYField = "0.0";
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("Content", typeof(byte[]), DataType="base64Binary")]
		[System.Xml.Serialization.XmlElementAttribute("Reference", typeof(ImageReference))]
		public object Item
		{
			get { return this.item1Field; }
			set { this.item1Field = value; }
		}

		/// <remarks/>
		public string SizeX
		{
			get { return this.sizeXField; }
			set { this.sizeXField = value; }
		}

		/// <remarks/>
		public string SizeY
		{
			get { return this.sizeYField; }
			set { this.sizeYField = value; }
		}

		/// <remarks/>
		[System.ComponentModel.DefaultValueAttribute("true")]
		public string SizeScalable
		{
			get { return this.sizeScalableField; }
			set { this.sizeScalableField = value; }
		}

		/// <remarks/>
		[System.ComponentModel.DefaultValueAttribute("0.0")]
		public string Angle
		{
			get { return this.angleField; }
			set { this.angleField = value; }
		}

		/// <remarks/>
		[System.ComponentModel.DefaultValueAttribute("0.0")]
		public string PositionX
		{
			get { return this.positionXField; }
			set { this.positionXField = value; }
		}

		/// <remarks/>
		[System.ComponentModel.DefaultValueAttribute("0.0")]
		public string PositionY
		{
			get { return this.positionYField; }
			set { this.positionYField = value; }
		}

		/// <remarks/>
		public ExtendedDataType ExtendedData1
		{
			get { return this.extendedData1Field; }
			set { this.extendedData1Field = value; }
		}
	}
}
