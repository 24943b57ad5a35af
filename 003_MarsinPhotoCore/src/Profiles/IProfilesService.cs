/*
 * Shared store of named settings profiles: create one from chosen settings types, apply or update
 * it, and rename, copy or delete it by name; it also tracks the current profile and can reset it.
 */
using Mars.Common.Profiles;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Profiles
{
    [ServiceMeta(Shared = true)]
    public interface IProfilesService : IService
    {
        void Create(string name, SettingsType[] types);
        void Apply(string name);
        void Update(string name);

        string[] Profiles { get; }

        string CurrentProfile { get; }

        void ResetCurrentProfile();

        IProfileInfo ProfileInfo(string name);

        void Rename(string oldName, string newName);

        void Delete(string name);

        void Copy(string src, string dst);
    }
}
