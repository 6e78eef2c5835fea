// Stand-in for the add-data engine's source factory: a source of one of the given types made from a profile's connection, the profile's mapping loaded into it.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Exchange.AddData.Framework;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.Exchange.AddData
{
    public class DataSourceFactory
    {
        private readonly IList<Type> sourceTypes;
        private readonly bool loadProfile;

        public DataSourceFactory(Type[] sourceTypes, bool loadProfile)
        {
            this.sourceTypes = sourceTypes;
            this.loadProfile = loadProfile;
        }

        /// <summary>The source of the profile's type (the first given type when the profile names none); an error when it cannot be made.</summary>
        public IAddDataSource CreateDataSource(AddDataProfileSchema profileSchema)
        {
            Type type = profileSchema.DataSource == null ? sourceTypes.FirstOrDefault() : sourceTypes.FirstOrDefault(t => t.FullName == profileSchema.DataSource);
            if (type == null)
                throw new AddDataException("No source type " + profileSchema.DataSource);
            string file = profileSchema.ConnectionProperty("File");
            IAddDataSource source;
            if (typeof(GisFileSource).IsAssignableFrom(type))
            {
                var fileSource = (GisFileSource)Activator.CreateInstance(type);
                if (file == null || !fileSource.ValidateAndInitialize(file, profileSchema.ProviderName))
                    throw new AddDataException("The file of the profile cannot be read: " + file);
                source = fileSource;
            }
            else if (typeof(FdoFeatureSource).IsAssignableFrom(type))
            {
                source = new FdoFeatureSource { Identifier = new MgResourceIdentifier(profileSchema.Identifier) };
                source.Description = ((FdoFeatureSource)source).Identifier.Name;
            }
            else if (typeof(TopobaseSource).IsAssignableFrom(type))
            {
                var connection = new TBConnection(new Data.Provider.ConnectionIdentifier.SQLite { FileName = file });
                connection.Open();
                source = new TopobaseSource(connection);
            }
            else
            {
                throw new AddDataException("Sources of the type " + type.FullName + " are not made from profiles");
            }
            if (loadProfile && !source.LoadProfile(profileSchema, true))
                throw new AddDataException("The profile's classes are not in the source " + source.Description);
            return source;
        }
    }
}
