// Stand-in for the cloud sign-in and analytics-key service: runs in process, signs in without a
// real account, holds one licence (inactive unless a caller sets it active) and keeps the
// analytics keys for the run. The host registers it under both cloud interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TELTATRO.CloudApiKit.Domain;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudApiKit.Models.Analytics;
using TELTATRO.CloudApiKit.Models.License;
using TELTATRO.CloudApiKit.Models.Permissions;
using TELTATRO.CloudApiKit.Models.User;

namespace TELTATRO.CloudApiKit.StandIn
{
    public class CloudServiceStandIn : IMadCloudServiceProvider, IMadCloudProvider
    {
        readonly List<AnalyticsKeyBaseModel> mKeys = new List<AnalyticsKeyBaseModel>();
        int mNextKeyId = 1;

        public IMadCloudProvider MadCloudProvider => this;
        public bool IsLoggedIn { get; private set; }
        public Uri HostPath { get; } = new Uri("http://localhost/");
        public MadCloudModel MadCloudModel { get; } = new MadCloudModel();
        public PermissionsMap PermissionsMap { get; } = new PermissionsMap { { 1, ClaimType.CreateAnalyticsProfiles.ToString() } };

        public bool Login()
        {
            IsLoggedIn = true;
            MadCloudModel.License = new LicenseSimpleModel { Id = 1, KeyLabel = "Local licence (" + Environment.UserName + ")", LicenseActivationStatus = LicenseActivationType.Inactive };
            return true;
        }

        public Task LogoutAsync()
        {
            IsLoggedIn = false;
            MadCloudModel.License = null;
            return Task.CompletedTask;
        }

        public Task<List<PermissionModel>> GetUserPermissionsForLicense(int licenseId) =>
            Task.FromResult(PermissionsMap.Keys.Select(id => new PermissionModel { PermissionId = id }).ToList());

        public Task<List<AnalyticsKeyBaseModel>> GetAnalyticsKeysAsync(int licenseId)
        {
            lock (mKeys)
            {
                return Task.FromResult(mKeys.Where(k => k.LicenseId == licenseId).Select(Copy).ToList());
            }
        }

        public Task<AnalyticsKeyBaseModel> CreateAnalyticsKeyAsync(int licenseId, string name, string description)
        {
            lock (mKeys)
            {
                AnalyticsKeyBaseModel key = new AnalyticsKeyBaseModel { Id = mNextKeyId++, Name = name, Description = description, OutputKey = Guid.NewGuid(), LicenseId = licenseId };
                mKeys.Add(key);
                return Task.FromResult(Copy(key));
            }
        }

        public Task<AnalyticsKeyBaseModel> UpdateAnalyticsKeyAsync(int keyId, string name, string description)
        {
            lock (mKeys)
            {
                AnalyticsKeyBaseModel key = mKeys.FirstOrDefault(k => k.Id == keyId);
                if (key != null)
                {
                    key.Name = name;
                    key.Description = description;
                }
                return Task.FromResult(key == null ? null : Copy(key));
            }
        }

        public Task<bool> DeleteAnalyticsKeyAsync(int keyId)
        {
            lock (mKeys)
            {
                return Task.FromResult(mKeys.RemoveAll(k => k.Id == keyId) > 0);
            }
        }

        public void OpenAnalyticsPage(int licenseId) => Console.WriteLine("Analytics page: " + new Uri(HostPath, "licenses/" + licenseId + "/analytics"));

        static AnalyticsKeyBaseModel Copy(AnalyticsKeyBaseModel key) => new AnalyticsKeyBaseModel
        {
            Id = key.Id, Name = key.Name, Description = key.Description, OutputKey = key.OutputKey, LicenseId = key.LicenseId
        };
    }
}
