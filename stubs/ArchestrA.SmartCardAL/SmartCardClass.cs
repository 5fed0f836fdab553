// Stands in for the smart-card reader access layer (ArchestrA.SmartCardAL): readers, certificates and the
// monitoring of card insertion and removal. This machine has no smart-card readers: every call reports zero
// readers and no certificates.
using System;

namespace ArchestrA.SmartCardAL
{
    public class SmartCardClass
    {
        private const string NoReader = "No smart-card reader is connected.";

        public void CheckConnectedSmartCardReaders(out int readersCount, out string statusMessage)
        {
            readersCount = 0;
            statusMessage = NoReader;
        }

        public void GetCertificatesFromAllReaders(out object[] certificates, out object[] credentials, out int readersCount, out string statusMessage)
        {
            certificates = new object[0];
            credentials = new object[0];
            readersCount = 0;
            statusMessage = NoReader;
        }

        public void InitSmartCardReader(out string statusMessage)
        {
            statusMessage = NoReader;
        }

        public void MonitorSmartCardDisconnect(string userCertificate, uint timeOut, out string statusMessage)
        {
            statusMessage = NoReader;
        }

        public void MonitorSmartCardsForInsertion(uint timeOut, out string certificate, out string credentials, out int certificatesCount, out string statusMessage)
        {
            certificate = string.Empty;
            credentials = string.Empty;
            certificatesCount = 0;
            statusMessage = NoReader;
        }

        public void StopMonitorSmartCardsForInsertion(int stop)
        {
        }

        public void ChangeSmartCardEventHandlerStateForManaged(IntPtr hWnd, int state)
        {
        }

        public void GetAllCertificates(out object[] certificates, out string statusMessage)
        {
            certificates = new object[0];
            statusMessage = NoReader;
        }

        public void GetCredentialOfUserCertificate(string certificate, out string credential, out string statusMessage)
        {
            credential = string.Empty;
            statusMessage = NoReader;
        }
    }
}
