// Stand-in for the EXIF library's ExifProperty and its collection: one tag with its value, and a
// set of them keyed by tag.
using System.Collections.ObjectModel;

namespace ExifUtils.Exif
{
    public class ExifProperty
    {
        public ExifProperty(ExifTag tag, object value)
        {
            Tag = tag;
            Value = value;
        }

        public ExifTag Tag { get; }
        public object Value { get; set; }
        public ExifType Type { get; set; }

        public override string ToString() => Tag + " = " + Value;
    }

    public class ExifPropertyCollection : KeyedCollection<ExifTag, ExifProperty>
    {
        /// <summary>
        /// A property whose tag is already there replaces the old one.
        /// </summary>
        public void Set(ExifProperty property)
        {
            Remove(property.Tag);
            Add(property);
        }

        protected override ExifTag GetKeyForItem(ExifProperty item) => item.Tag;
    }
}
