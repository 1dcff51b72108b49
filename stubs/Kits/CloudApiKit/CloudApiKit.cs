// Stand-ins for the cloud API kit's container, interfaces and models that the page uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TELTATRO.CloudApiKit.Domain;
using TELTATRO.CloudApiKit.Models.Analytics;
using TELTATRO.CloudApiKit.Models.License;
using TELTATRO.CloudApiKit.Models.Permissions;
using TELTATRO.CloudApiKit.Models.User;

namespace TELTATRO.CloudApiKit.Helpers
{
    public class TorbeTraContainer
    {
        readonly Dictionary<Type, object> mInstances = new Dictionary<Type, object>();

        public static TorbeTraContainer Shared { get; } = new TorbeTraContainer();

        public void Register<T>(T instance) => mInstances[typeof(T)] = instance;

        public T Resolve<T>() where T : class => mInstances.TryGetValue(typeof(T), out object instance) ? (T)instance : null;
    }
}

namespace TELTATRO.CloudApiKit.Interfaces
{
    public interface IMadCloudServiceProvider
    {
        IMadCloudProvider MadCloudProvider { get; }
    }

    public interface IMadCloudProvider
    {
        bool IsLoggedIn { get; }
        Uri HostPath { get; }
        MadCloudModel MadCloudModel { get; }
        PermissionsMap PermissionsMap { get; }
        bool Login();
        Task LogoutAsync();
        Task<List<PermissionModel>> GetUserPermissionsForLicense(int licenseId);
        Task<List<AnalyticsKeyBaseModel>> GetAnalyticsKeysAsync(int licenseId);
        Task<AnalyticsKeyBaseModel> CreateAnalyticsKeyAsync(int licenseId, string name, string description);
        Task<AnalyticsKeyBaseModel> UpdateAnalyticsKeyAsync(int keyId, string name, string description);
        Task<bool> DeleteAnalyticsKeyAsync(int keyId);
        void OpenAnalyticsPage(int licenseId);
    }
}

namespace TELTATRO.CloudApiKit.Domain
{
    public enum ClaimType
    {
        CreateAnalyticsProfiles,
    }
}

namespace TELTATRO.CloudApiKit.Models.User
{
    public class MadCloudModel
    {
        public LicenseSimpleModel License { get; set; }
    }
}

namespace TELTATRO.CloudApiKit.Models.License
{
    public enum LicenseActivationType
    {
        Inactive,
        Active,
    }

    public class LicenseSimpleModel
    {
        public int Id { get; set; }
        public string KeyLabel { get; set; }
        public LicenseActivationType LicenseActivationStatus { get; set; }
    }
}

namespace TELTATRO.CloudApiKit.Models.Analytics
{
    public class AnalyticsKeyBaseModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Guid OutputKey { get; set; }
        public int LicenseId { get; set; }
    }
}

namespace TELTATRO.CloudApiKit.Models.Permissions
{
    public class PermissionModel
    {
        public int PermissionId { get; set; }
    }

    /// <summary>Permission id to claim name.</summary>
    public class PermissionsMap : Dictionary<int, string>
    {
    }

    public class UserPermissions
    {
        HashSet<string> mClaims = new HashSet<string>();

        public void InitializeSet(List<PermissionModel> permissions, PermissionsMap map)
        {
            mClaims = new HashSet<string>(permissions.Where(p => map.ContainsKey(p.PermissionId)).Select(p => map[p.PermissionId]));
        }

        public bool ContainsPermission(string claim) => mClaims.Contains(claim);
    }
}
