using System;
using System.Xml;
using TELTATRO.XmlKit;

namespace TELTATRO.LiveHelpFlareIntegrationKit
{
    /// <summary>
    /// Reads the licence state of a Pulse server from its configuration document. TrialStatus and
    /// SubscriptionKeyStatus are true when the trial or the key has expired. Values are read on
    /// each access, so a malformed number throws there.
    /// </summary>
    public class PulseConfigurationWrapper
    {
        private readonly XmlElement mRoot;

        public PulseConfigurationWrapper(XmlDocument doc)
        {
            mRoot = doc.DocumentElement;
        }

        public bool IsInTrial => mRoot.GetAttributeBool("Trial");
        public bool TrialStatus => mRoot.GetAttributeBool("TrialExpired");
        public int TrialRemaining => GetInt("TrialRemaining");
        public bool IsSubscriptionType => mRoot.GetAttributeBool("Subscription");
        public bool SubscriptionKeyStatus => mRoot.GetAttributeBool("SubscriptionExpired");
        public DateTime SubscriptionExpirationDate => mRoot.GetAttributeDateTime("SubscriptionExpirationDate");
        public bool IsEvaluation => mRoot.GetAttributeBool("Evaluation");
        public bool ActivationStatus => mRoot.GetAttributeBool("Activated");
        public int CurrentInternalUsers => GetInt("CurrentInternalUsers");
        public int AllowedInternalUsers => GetInt("AllowedInternalUsers");
        public int CurrentExternalUsers => GetInt("CurrentExternalUsers");
        public int AllowedExternalUsers => GetInt("AllowedExternalUsers");

        private int GetInt(string name)
        {
            return int.Parse(mRoot.GetAttributeString(name, "0", true));
        }
    }
}
