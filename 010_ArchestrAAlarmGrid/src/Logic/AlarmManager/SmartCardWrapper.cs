/*
 * Wraps a SmartCardClass instance so that callers get a bool instead of an exception. Each public
 * method forwards its arguments to the matching SmartCardClass call through the SmartCard property
 * and returns true if that call comes back normally. On any exception it logs the message, fills
 * every out parameter with an empty, zero or null value, and returns false. A true result says
 * only that nothing was thrown; reader counts, certificates and status text come straight from the
 * library and must still be checked by the caller. Every method shares the one instance held in
 * m_SmartClass.
 */
using System;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.SmartCardAL;

//  SmartCardWrapper - This class is a wrapper for the methods of SmartCardClass defined in SmartCardAL code

namespace ArchestrA.AlarmGrid.Logic.AlarmManager
{
    internal class SmartCardWrapper
    {
        #region members
        /// <summary>
        /// Single library instance used by every method; created in the constructor and reached
        /// through the SmartCard property.
        /// </summary>
        private SmartCardClass m_SmartClass = null;
        #endregion

        #region Constructor
        public SmartCardWrapper()
        {
            m_SmartClass = new SmartCardClass();
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the SmartCardClass object 
        /// </summary>
        public SmartCardClass SmartCard
        {
            // Returns the held instance, first creating a new SmartCardClass if the field is null,
            // so the methods below never call through a null reference.
            get
            {
                if (m_SmartClass != null) { return m_SmartClass; }
                else
                {
                    //Initialize only when required. Design reduces dependency of this object in the application
                    m_SmartClass =new SmartCardClass();
                    return m_SmartClass;
                }
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// On success, nReadersCount and strStatusMessage are whatever the library reported; true
        /// with a count of 0 still only means the call completed.
        /// </summary>
        public bool CheckConnectedSmartCardReaders(out int nReadersCount, out string strStatusMessage)
        {
            bool bRetVal = false;
            try
            {
                SmartCard.CheckConnectedSmartCardReaders(out nReadersCount, out strStatusMessage);
                bRetVal = true;
            }
            catch (Exception ex)
            {
                MessageUtil.LogErrorMessage("Check for Smart Card Readers Error" + ex.Message);
                // C# requires every out parameter to be assigned before the method returns, so the
                // catch path sets 0 and an empty string as the failure values.
                nReadersCount = 0;
                strStatusMessage = string.Empty;
            }
            return bRetVal;
        }

        /// <summary>
        /// Forwards to the library's GetCertificatesFromAllReaders. On failure both arrays come
        /// back null rather than empty, so callers must check the result before indexing them.
        /// </summary>
        public bool GetCertificateFromAllReaders(out object[] CertificateArray, out object[] credentialsArray,
            out int nReadersCount, out string strStatusMessage)
        {
            bool bRetVal = false;
            try
            {
                SmartCard.GetCertificatesFromAllReaders(out CertificateArray, out credentialsArray, out nReadersCount,
                    out strStatusMessage);
                bRetVal = true;
            }
            catch (Exception ex)
            {
                MessageUtil.LogErrorMessage("Get Certificates From All Readers Error" + ex.Message);
                nReadersCount = 0;
                strStatusMessage = string.Empty;
                CertificateArray = null;
                credentialsArray = null;
            }
            return bRetVal;
        }

        /// <summary>
        /// A failure here is logged at info level rather than error level.
        /// </summary>
        public bool InitSmartCardReader(out string strStatusMessage)
        {
            bool bRetVal = false;
            try
            {
                SmartCard.InitSmartCardReader(out strStatusMessage);
                bRetVal = true;
            }
            catch (Exception ex)
            {
                MessageUtil.LogInfoMessage("Initialization of Smart Card Reader Error" + ex.Message);
                strStatusMessage = string.Empty;
            }
            return bRetVal;
        }

        /// <summary>
        /// Passes strUserCertificate and nTimeOut to the library's disconnect monitor. A failure is
        /// logged at info level under the same message text as InitSmartCardReader, so the log text
        /// alone does not tell the two apart.
        /// </summary>
        public bool MonitorSmartCardDisconnect(string strUserCertificate, uint nTimeOut, out string strStatusMessage)
        {
            bool bRetVal = false;
            try
            {
                SmartCard.MonitorSmartCardDisconnect(strUserCertificate, nTimeOut, out strStatusMessage);
                bRetVal = true;
            }
            catch (Exception ex)
            {
                MessageUtil.LogInfoMessage("Initialization of Smart Card Reader Error" + ex.Message);
                strUserCertificate = string.Empty;
                nTimeOut = 0;
                strStatusMessage = string.Empty;
            }
            return bRetVal;
        }

        /// <summary>
        /// Returns false directly from the catch instead of through a flag. On success, the
        /// certificate, credentials, count and status are the library's own values.
        /// </summary>
        public bool MonitorSmartCardsForInsertion(uint nTimeOut, out string strCertificate, out string strCredentials, 
                                                     out int nCertificatesCount, out string strStatusMessage)
        {
            try
            {
                SmartCard.MonitorSmartCardsForInsertion(nTimeOut, out strCertificate, out strCredentials, out nCertificatesCount,
                                                            out strStatusMessage);
            }
            catch (Exception ex)
            {
                MessageUtil.LogErrorMessage("Monitor for Smart Cards For Insertion Error" + ex.Message);
                strCertificate = string.Empty;
                nTimeOut = 0;
                strStatusMessage = string.Empty;
                strCredentials = string.Empty;
                nCertificatesCount = 0;
                return false;
            }
            return true;
        }

        /// <summary>
        /// bStop is an int passed unchanged to the library.
        /// </summary>
        public bool StopMonitorSmartCardsForInsertion(int bStop)
        {
            try
            {
                SmartCard.StopMonitorSmartCardsForInsertion(bStop);
            }
            catch (Exception ex)
            {
                MessageUtil.LogErrorMessage("Stop Monitor for Smart Cards For Insertion Error" + ex.Message);
                bStop = 0;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Calls the library's ChangeSmartCardEventHandlerStateForManaged with the given window
        /// handle and state, and returns false if that call throws.
        /// </summary>
        public bool ChangeSmartCardEventHandelState(IntPtr hWnd, int state)
        {
            bool bRetVal = false;
            try
            {
                SmartCard.ChangeSmartCardEventHandlerStateForManaged(hWnd, state);
                bRetVal = true;
            }
            catch (Exception ex)
            {
                MessageUtil.LogErrorMessage("Change Smart Card Event Handel State Error" + ex.Message);
                hWnd = IntPtr.Zero;
                return false;
            }
            return bRetVal;

        }
        /// <summary>
        /// On failure, CertificateArray is null and strStatusMessage is empty.
        /// </summary>
        public bool GetAllCertificates(out object[] CertificateArray, out string strStatusMessage)
        {
            bool bRetVal = false;
            try
            {
                SmartCard.GetAllCertificates(out CertificateArray, out strStatusMessage);
                bRetVal = true;
            }
            catch (Exception ex)
            {
                MessageUtil.LogErrorMessage("Get All Certificates Error" + ex.Message);
                strStatusMessage = string.Empty;
                CertificateArray = null;
                bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// Asks the library for the credential that belongs to a certificate string. On failure,
        /// Credential and strStatusMessage are empty strings, so an empty Credential together with
        /// false means the call threw.
        /// </summary>
        public bool GetCredentialOfUserCertificate(string Certificate, out string Credential,
                                                        out string strStatusMessage)
        {
            bool bRetVal = false;
            try
            {
                SmartCard.GetCredentialOfUserCertificate( Certificate, out Credential,
                                                        out strStatusMessage);
                bRetVal = true;
            }
            catch (Exception ex)
            {
                MessageUtil.LogErrorMessage("Get Credential of USer Certificate Error" + ex.Message);
                strStatusMessage = string.Empty;
                Credential = string.Empty;
                Certificate = string.Empty;
                bRetVal = false;
            }
            return bRetVal;
        }

        #endregion

      
    }
}
