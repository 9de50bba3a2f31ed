/*
 * Fetches a feature list from the feature endpoint and stores the moderated-meeting on/off flag on
 * the add-in object. AssessEnabledFeaturesAsync wraps the callback-based repository Get in a
 * TaskCompletionSource. The task's result is true once a non-empty list has been processed and
 * false on any failure. Only the entry whose name matches the ModeratedMeeting constant is acted
 * on. ResetSavedFeatures turns that flag back off.
 */
using CalnoVel.Models;
using System;
using System.Threading.Tasks;

namespace CalnoVel.Managers
{
    public class FeatureManager
    {
        #region Singleton
        /// <summary>
        /// Created on the first read of Instance and reused after that.
        /// </summary>
        private static FeatureManager _instance;

        public static FeatureManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FeatureManager();
                }
                return _instance;
            }
        }
        #endregion

        #region Constants
        /// <summary>
        /// Compared with each returned feature's Name by the switch, so the match is exact and
        /// case-sensitive.
        /// </summary>
        const string ModeratedMeeting = "ExpressModeratedMeeting";
        #endregion

        public FeatureManager()
        {

        }

        #region Get/save/reset features
        /// <summary>
        /// Sets the stored flag to false.
        /// </summary>
        public void ResetSavedFeatures()
        {
            ResetIsModeratedMeetingEnabled();
        }
        #endregion

        #region isEnabled Features
        public bool GetIsModeratedMeetingEnabled()
        {
            return Globals.ThisAddIn.IsModeratedMeetingEnabled;
        }

        private void SaveIsModeratedMeetingEnabled(bool isModeratedMeetingEnabled)
        {
            Globals.ThisAddIn.IsModeratedMeetingEnabled = isModeratedMeetingEnabled;
        }

        private void ResetIsModeratedMeetingEnabled()
        {
            SaveIsModeratedMeetingEnabled(false);
        }
        #endregion

        #region Validate generic JSON
        public Task<bool> AssessEnabledFeaturesAsync()
        {
            // The task is completed only by OnFeaturesSucceeded or OnFeaturesFailed. TrySetResult
            // means a second completion does not throw.
            TaskCompletionSource<bool> taskSource = new TaskCompletionSource<bool>();
            Uri featureUrl = EndpointManager.Instance.GetUri(Endpoint.FEATURE);

            // With no feature endpoint, the task completes false at once and no request is made.
            if (featureUrl == null)
            {
                OnFeaturesFailed(taskSource, "FeatureManager:: no feature endpoint");
            }
            else
            {
                CalnoVel.Models.Repositories.EvmevoRepository<FeatureCollection>.Instance.Get(null, null,
                    collection =>
                    {
                        OnFeaturesSucceeded(taskSource, collection.Features);
                    },
                    error =>
                    {
                        OnFeaturesFailed(taskSource, error.Message);
                    }, true);
            }

            return taskSource.Task;
        }

        private void OnFeaturesSucceeded(TaskCompletionSource<bool> taskSource, System.Collections.Generic.List<Feature> features)
        {
            // A null or empty list counts as a failure, so the stored flag keeps its previous
            // value.
            if ((features == null) || (features.Count <= 0))
            {
                OnFeaturesFailed(taskSource, "FeatureManager:: Invalid list of features returned");
                return;
            }

            LogManager.Instance.LogInfo("Successfully retrieved features", false);

            // Entries that are null, unnamed or unknown are skipped. If the name appears twice,
            // the last entry's IsEnabled is the one kept.
            foreach (Feature feature in features)
            {
                if ((feature != null) && (!string.IsNullOrWhiteSpace(feature.Name)))
                {
                    switch (feature.Name)
                    {
                        case ModeratedMeeting:
                            SaveIsModeratedMeetingEnabled(feature.IsEnabled);
                            LogManager.Instance.LogInfo("FeatureManager::ModeratedMeeting = " + feature.IsEnabled, false);
                            break;
                    }
                }                
            }

            // This returns true even when no entry matched, and the flag is then left unchanged.
            taskSource.TrySetResult(true);
        }

        private void OnFeaturesFailed(TaskCompletionSource<bool> taskSource, string errorMessage)
        {
            LogManager.Instance.LogError("FeatureManager:: Failed to retrieve features: ", errorMessage);
            // The task's result is false rather than an exception, so callers must check the
            // returned value.
            taskSource.TrySetResult(false);
        }

        #endregion
    }
}
