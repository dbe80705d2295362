/*
 * Holds a profile summary (user name, avatar URL, find count, available favorite points) fetched
 * from the live API through App.LiveClient. LoadDetails sends an asynchronous profile request and
 * returns nothing; the completion handler fills the properties and stamps LastUpdate later.
 * Without an access token or network no request is sent and the old values remain.
 */
using System;
using MyTrax.GCLiveV6;
using Microsoft.Phone.Info;
using System.IO.IsolatedStorage;
using Polenter.Serialization;
using System.Windows;
using System.Net.NetworkInformation;

namespace MyTrax.Model.GCLiveAPI
{
    public class GCAccountDetails 
    {
        public string UserName { get; set; }
        public string AvatarUrl { get; set; }
        public int CachesFound { get; set; }
        public int OpenFavorites { get; set; }
        public DateTime LastUpdate { get; set; }
        


        public GCAccountDetails()
        {
            UserName = string.Empty;
            AvatarUrl = string.Empty;
            CachesFound = 0;
            OpenFavorites = 0;
            // MinValue marks details that have never been fetched.
            LastUpdate = DateTime.MinValue;
            
        }

        /// <summary>
        /// force skips the live-tile setting checks but not the token and network checks.
        /// </summary>
        public void LoadDetails(bool force = false)
        {
            if (App.GCLiveSettings.AccessToken.Length > 0 && NetworkInterface.GetIsNetworkAvailable() )
            {
                if (App.LiveTileShowAvatar || App.LiveTileShowCachesFound || App.LiveTileUseProfileName || force)
                {
                    try
                    {
                        // Removing before adding leaves exactly one handler however often this
                        // runs; otherwise each call would add one more and every response would be
                        // applied several times.
                        App.LiveClient.GetYourUserProfileCompleted -= LiveClient_GetYourUserProfileCompleted;
                        App.LiveClient.GetYourUserProfileCompleted += LiveClient_GetYourUserProfileCompleted;

                        GetYourUserProfileRequest request = new GetYourUserProfileRequest();
                        request.AccessToken = App.GCLiveSettings.AccessToken;
                        request.ProfileOptions = new UserProfileOptions();
                        request.ProfileOptions.PublicProfileData = true;
                        request.ProfileOptions.FavoritePointsData = true;

                        //send some device info 
                        request.DeviceInfo = new DeviceData();
                        request.DeviceInfo.DeviceUniqueId = App.GCLiveSettings.UniqueID;
                        request.DeviceInfo.ApplicationSoftwareVersion = App.GCLiveSettings.AppVersion;
                        // The memory counters are cast to int for the request fields.
                        request.DeviceInfo.ApplicationCurrentMemoryUsage = (int)DeviceStatus.ApplicationCurrentMemoryUsage;
                        request.DeviceInfo.ApplicationPeakMemoryUsage = (int)DeviceStatus.ApplicationPeakMemoryUsage;
                        request.DeviceInfo.DeviceManufacturer = DeviceStatus.DeviceManufacturer;
                        request.DeviceInfo.DeviceName = DeviceStatus.DeviceName;
                        request.DeviceInfo.DeviceOperatingSystem = "WP8.1";
                        // Converts bytes to megabytes, for example 2147483648 / 1024 / 1024 =
                        // 2048.0.
                        request.DeviceInfo.DeviceTotalMemoryInMB = DeviceStatus.DeviceTotalMemory / 1024.0 / 1024.0; 
                        request.DeviceInfo.MobileHardwareVersion = DeviceStatus.DeviceHardwareVersion;
                        
                        App.LiveClient.GetYourUserProfileAsync(request);
                    }
                    catch (Exception)
                    {
                      
                    }            
                }
            }   
        }

        void LiveClient_GetYourUserProfileCompleted(object sender, GetYourUserProfileCompletedEventArgs e)
        {
            try
            {
                // Status code 0 counts as success; any other code keeps the old values. A null
                // Profile part or a FindCount without a value throws into the catch, possibly
                // after UserName and AvatarUrl were already replaced.
                if (e.Result != null && e.Result.Status.StatusCode == 0)
                {
                    UserName = e.Result.Profile.User.UserName;
                    AvatarUrl = e.Result.Profile.User.AvatarUrl;
                    OpenFavorites = e.Result.Profile.FavoritePoints.PointsAvailable;
                    CachesFound = e.Result.Profile.User.FindCount.Value;
                    // Local time, not UTC.
                    LastUpdate = DateTime.Now;

                }
            }
            catch
            {
               
            }            
        }      
    }
}
