/*
 * Base class for display model objects whose content is an XML-serializable schema object exposed
 * through XMLWrapper. Saving turns that object into indented UTF-8 XML without a byte order mark
 * and stores it through the repository's resource service. Loading first resolves the location,
 * then reads the resource content and deserializes it into a new object that replaces XMLWrapper.
 * The serializer is built from XMLWrapper's runtime type, so XMLWrapper must not be null before
 * either direction runs.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
	internal abstract class DisplayModelXmlObject : DisplayModelObject
	{
		public abstract object XMLWrapper { get; set; }

		public string SerializeDefinition()
		{
			try
			{
				using(MemoryStream stream = new MemoryStream())
				{
					using(XmlTextWriter writer = new XmlTextWriter(stream, new System.Text.UTF8Encoding(false)))
					{
						writer.Formatting = Formatting.Indented;
						// GetType on a null XMLWrapper throws NullReferenceException, and this
						// method does not catch it. It catches only OutOfMemoryException.
						XmlSerializer s = new XmlSerializer(XMLWrapper.GetType());
						s.Serialize(writer, XMLWrapper);

						// The writer was created without a byte order mark, so the decoded string
						// starts directly with the XML declaration.
						System.Text.UTF8Encoding e = new System.Text.UTF8Encoding(false);
						string definition = e.GetString(stream.ToArray());
						return definition;
					}
				}
			}
			catch (OutOfMemoryException e)
			{
				throw new DisplayModelException(ResourceId, e.Message, e);
			}
		}

		protected virtual void SerializeXMLWrapper(IDisplayModelRepository repository, string fileResourceId, bool overwrite)
		{
			DMResourceId resourceInfo = new DMResourceId(repository.RepositoryDirectory.FullName, fileResourceId);
			// Existence is checked only when overwriting is off. The exception reports the full
			// file path, not the resource id.
			if(!overwrite && resourceInfo.File.Exists)
				throw new ResourceExistsException(resourceInfo.File.FullName, string.Format(Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ExceptionFileExists, resourceInfo.File.FullName));

			string definition = SerializeDefinition();

			using(OSGeo.MapGuide.MgByteReader byteReader = new OSGeo.MapGuide.MgByteReader(definition, string.Empty))
			{
				try
				{
					// Resource manager failures are reported with the object's current resource
					// id, while access denial becomes WriteFailedException with the requested id.
					repository.ResourceService.SetResource(resourceInfo.MgResourceIdentifier, byteReader, null);
				}
				catch(Autodesk.Map.IM.Display.ResourceManager.ResourceManagerException e)
				{
					throw new DisplayModelException(ResourceId, e.Message, e);
				}
				catch(UnauthorizedAccessException e)
				{
					throw new WriteFailedException(fileResourceId, e.Message, e);
				}
			}
			// The stored location changes only after a successful write.
			file = resourceInfo.File;
			resourceId = resourceInfo.DisplayModelResourceId;
		}

		public void SetDefinitionFromXml(string xml)
		{
			try
			{
				// remove BOM
				System.Text.UTF8Encoding noBom = new System.Text.UTF8Encoding(false);
				byte[] bytes = noBom.GetBytes(xml);
				string noBomXml = xml;
				// Strips a leading UTF-8 byte order mark (EF BB BF). An empty string gives an
				// empty byte array, so the indexing throws, and the catch below turns that into
				// ResourceInvalidException.
				if(bytes[0] == 0xef && bytes[1] == 0xbb && bytes[2] == 0xbf)
				{
					noBomXml = noBom.GetString(bytes, 3, bytes.Length - 3);
				}

				XmlSerializer s = new XmlSerializer(XMLWrapper.GetType());
				using(StringReader reader = new StringReader(noBomXml))
				{
					object o = s.Deserialize(reader);
					// The deserialized object replaces the wrapped object as a whole instead of
					// being merged into it.
					XMLWrapper = o;
				}
			}
			catch(System.Exception e)
			{
				string message = string.Format(Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ExceptionXmlCouldNotBeDeserialized, e.Message);
				throw new ResourceInvalidException(ResourceId, message, e);
			}
		}

		protected virtual void DeserializeXMLWrapper(IDisplayModelRepository repository, string fileResourceId, string parentFileResourceId)
		{
			DMResourceId resourceInfo = new DMResourceId(repository.RepositoryDirectory.FullName, fileResourceId);
			// FindResourceLocation receives resourceInfo by reference and may replace it, so the
			// fields below take the resolved location. They are set before any content is read.
			FindResourceLocation(repository, ref resourceInfo, parentFileResourceId);
			file = resourceInfo.File;
			resourceId = resourceInfo.DisplayModelResourceId;

			// Fetch xml
			OSGeo.MapGuide.MgByteReader definition = repository.ResourceService.GetResourceContent(resourceInfo.MgResourceIdentifier);
			// Only MapGuide errors from reading the content are wrapped here. SetDefinitionFromXml
			// already throws ResourceInvalidException for bad XML, and the finally block disposes
			// the reader in every case.
			try
			{
				string xml = definition.ToString();
				SetDefinitionFromXml(xml);
			}
			catch(OSGeo.MapGuide.MgException ex)
			{
				string message = string.Format(Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ExceptionInvalidResourceFormat, fileResourceId, ex.Message);
				throw new ResourceInvalidException(ResourceId, message, ex);
			}
			finally
			{
				definition.Dispose();
			}
		}
	}
}
