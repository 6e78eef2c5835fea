// Stand-in for the map server's native resource schema version (MdfModel::Version): major, minor and revision numbers.
namespace MdfModel
{
    public struct Version
    {
        public Version(int major, int minor, int revision)
        {
            Major = major;
            Minor = minor;
            Revision = revision;
        }

        public int Major;
        public int Minor;
        public int Revision;
    }
}
