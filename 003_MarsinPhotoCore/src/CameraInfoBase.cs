/*
 * Base camera description: subclasses set Name and ID, and ToString returns Name.
 */
using System.Reactive.Subjects;

namespace Mars.inPhoto.Core
{
    public class CameraInfoBase : ICameraInfo
    {
        public string Name { get; protected set; }
        public string ID { get; protected set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
