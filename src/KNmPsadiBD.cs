/*
 * Exposes a COM-callable object whose methods forward each call to a sessionful WCF channel and
 * convert the results and errors back into COM form. Set_Appserver builds the channel from a
 * server and service pair, and it must run before any other call because every forwarding method
 * uses the com field. ProgramLogin records its input so that InicializaServer can later build a
 * new channel and repeat the login with the same data. After a communication error or timeout,
 * some methods reconnect and retry once. Others throw a COMException carrying a fixed message, or
 * return 0 with the error text. Service faults are rethrown as COMException carrying the fault
 * message.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmPsadiBD
{
    #region Interface
    /// <summary>
    /// COM-visible contract with a fixed GUID, so registered clients keep binding to the same
    /// interface. Its parameters are typed object or string so COM callers can pass variants, and
    /// the class converts them into the typed arrays the WCF contract expects.
    /// </summary>
    [Guid("291A988E-D451-4F5D-8E2C-FDC9EE822401")]
    [ComVisible(true)]
    public interface IKNmPsadi
    {
        void Set_Appserver(string pStServidor, string pStServicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
    }
    #endregion Interface

    /// <summary>
    /// AutoDual generates a dual class interface from the public members of the class, and its
    /// layout follows member order. Reordering or adding public members therefore changes what
    /// early-bound COM clients see.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("9754A264-475E-4531-BE27-4626465A8BEA")]
    [ProgId("KNmPsadiBD.KNmPsadi")]
    public class KNmPsadi : IKNmPsadi, IDisposable, Midas.IAppServer
    {
        /// <summary>
        /// Text appended after the exception type name in the COMExceptions raised on timeouts, and
        /// in several methods on communication errors, in place of the underlying exception
        /// message.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Current WCF channel. It is null until Set_Appserver runs, and it is replaced, with the
        /// old channel aborted, each time Set_Appserver or InicializaServer runs.
        /// </summary>
        ServiceReference.IKNmPsadiWCF com;
        public KNmPsadi() { }

        /// <summary>
        /// Input of the most recent ProgramLogin call, kept so InicializaServer can replay it on a
        /// new channel.
        /// </summary>
        private object g_data_in = null;
        /// <summary>
        /// These two receive the outputs of the replayed login. Only g_Txterror is read afterwards,
        /// as the message of the COMException thrown when that login returns 1.
        /// </summary>
        private object g_data_out = null;
        private String g_Txterror = "";
        /// <summary>
        /// Last endpoint passed to Set_Appserver, reused by InicializaServer to build the
        /// replacement channel.
        /// </summary>
        private String g_StServidor = "";
        private String g_StServicio = "";

        /// <summary>
        /// Metodo que inicializa con los valores "modificados" en el server
        /// SOLO ES PARA MÉTODOS QUE FALLAN
        /// </summary>
        private void InicializaServer()
        {
            // Builds a fresh channel to the same endpoint and aborts the current one, which the
            // caller's failed call may have left faulted.
            Set_Appserver(g_StServidor, g_StServicio);
            // Repeats the login with the stored input before the caller retries its own operation,
            // and treats a return of 1 as a failed login. If this login itself hits a
            // communication error or timeout, ProgramLogin returns 0, so nothing is thrown here
            // and the caller's retry still goes ahead.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Stores the endpoint for later reconnects, then installs the new channel before aborting
        /// the old one, so com is not left null between the two steps.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStServicio)
        {
            g_StServidor = pStServidor;
            g_StServicio = pStServicio;
            ServiceReference.IKNmPsadiWCF p_anterior = this.com;
            this.com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKNmPsadiWCF>(pStServidor, pStServicio).Channel;
            // The previous channel may already be unusable after a communication error, so it is
            // aborted rather than closed.
            if (p_anterior != null)
            {
                ((System.ServiceModel.IClientChannel)p_anterior).Abort();
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
            
        }
        #region "LADO SERVIDOR

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                // A null result is mapped to DBNull.Value, which COM interop marshals as a Null
                // variant rather than an empty one.
                object r_data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (r_data == null)
                {
                    return System.DBNull.Value;
                }
                return r_data;
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                // FaultException derives from CommunicationException, so this catch has to stay
                // ahead of the next one. A fault is an error reported by the service itself and is
                // not retried.
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects and repeats the call once. The retry runs inside the catch block, so
                // anything it throws reaches the caller as thrown, without being wrapped in a
                // COMException.
                InicializaServer();
                object r_data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (r_data == null)
                {
                    return System.DBNull.Value;
                }
                return r_data;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object r_data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (r_data == null)
                {
                    return System.DBNull.Value;
                }
                return r_data;
            }
            catch (Exception p_e)
            {
                // Any other exception keeps its type name in the COM message, with no separator
                // before the message text.
                throw new COMException(p_e.GetType().FullName + p_e.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // Normalizes the COM inputs before the call. A missing command becomes an empty
            // string, and Params is always sent as object[] because the contract types it that
            // way.
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is System.DBNull)
            {
                Params = "";
            }
            object[] p_Params;
            // A scalar Params value is wrapped in a one-element array. For example, DBNull first
            // becomes "" and then new object[] { "" }, while an existing object[] is passed
            // through as is.
            if (Params is object[])
            {
                p_Params = (object[])Params;
            }
            else
            {
                p_Params = new object[1];
                p_Params[0] = Params;
            }
            try
            {
                object aux = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_Params, ref OwnerData);
                // Params is reset to an empty string for the COM caller, so the array that the
                // service sends back by reference in p_Params is not handed back.
                Params = "";
                return aux;
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The retry after reconnecting reuses the already normalized p_Params and
                // OwnerData.
                InicializaServer();
                object aux = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_Params, ref OwnerData);
                Params = "";
                return aux;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object aux = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_Params, ref OwnerData);
                Params = "";
                return aux;
            }
            catch (Exception p_e)
            {
                throw new COMException(p_e.GetType().FullName + p_e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] p_Data;
            // Any value other than DBNull must already be an object[]. This cast sits outside the
            // try, so a wrong type raises InvalidCastException directly instead of a COMException.
            // DBNull is replaced by a one-element array holding an empty string.
            if (!(Data is System.DBNull))
            {
                p_Data = (object[])Data;
            }
            else
            {
                p_Data = new object[1];
                p_Data[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, p_Data);
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Only communication errors are retried here. A timeout is reported with the fixed
                // Message text instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, p_Data);
            }
            catch (System.TimeoutException p_e)
            {
                throw new COMException(p_e.GetType().FullName + Message);
            }
            catch (Exception p_e)
            {
                throw new COMException(p_e.GetType().FullName + p_e.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same single reconnect-and-retry as the other AS_ methods. There are no arguments
                // to normalize here.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException p_e)
            {
                throw new COMException(p_e.GetType().FullName + Message);
            }
            catch (Exception p_e)
            {
                throw new COMException(p_e.GetType().FullName + p_e.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData is passed by reference, so the value the service sends back replaces
                // the caller's variant.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException p_e)
            {
                throw new COMException(p_e.GetType().FullName + Message);
            }
            catch (Exception p_e)
            {
                throw new COMException(p_e.GetType().FullName + p_e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // Row goes to the service unchanged as an object, with no DBNull or array
                // normalization.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException p_e)
            {
                throw new COMException(p_e.GetType().FullName + Message);
            }
            catch (Exception p_e)
            {
                throw new COMException(p_e.GetType().FullName + p_e.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException p_e)
            {
                // Unlike most of the other AS_ methods, communication errors here are not retried
                // and are reported with the original exception message.
                throw new COMException(p_e.Message);
            }
            catch (System.TimeoutException p_e)
            {
                throw new COMException(p_e.GetType().FullName + Message);
            }
            catch (Exception p_e)
            {
                throw new COMException(p_e.GetType().FullName + p_e.Message);
            }
        }
        #endregion "LADO SERVIDOR

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                //COMO UN PUNTERO
                g_data_in = p_data_in;
                object[] outs;
                // The cast requires the caller to pass an array. The service's typed output array
                // is returned to COM as a plain object.
                int r_data = com.ProgramLogin((object[])p_data_in, out outs, out p_txtError);
                p_data_out = outs;
                return r_data;
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException p_e)
            {
                // Communication errors and timeouts are not thrown. The method returns 0, sets the
                // output to a boxed 0 and puts the exception message in p_txtError, which is also
                // what lets InicializaServer carry on to its retry.
                p_data_out = 0;
                p_txtError = p_e.Message;
                return 0;
            }
            catch (System.TimeoutException p_e)
            {
                p_data_out = 0;
                p_txtError = p_e.Message;
                return 0;
            }
            catch (Exception p_e)
            {
                throw new COMException(p_e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] p_pDataIN;
            // A DBNull input becomes new object[] { "" }. Any other value must be an object[], and
            // this cast happens before the try block.
            if (pDataIN is System.DBNull)
            {
                p_pDataIN = new object[1];
                p_pDataIN[0] = "";
            }
            else
            {
                p_pDataIN = (object[])pDataIN;
            }

            try
            {
                object[] p_pDataOUT;
                int r_data = com.Generic(p_pDataIN, out p_pDataOUT);
                pDataOUT = p_pDataOUT;
                return r_data;
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException p_e)
            {
                // Generic does not reconnect. Both communication errors and timeouts become a
                // COMException made of the type name and the fixed Message text.
                throw new COMException(p_e.GetType().FullName + Message);
            }
            catch (System.TimeoutException p_e)
            {
                throw new COMException(p_e.GetType().FullName + Message);
            }
            catch (Exception p_e)
            {
                throw new COMException(p_e.GetType().FullName + p_e.Message);
            }
        }


        //--------------------------------------------------------------
        public DateTime BuscarFechaServidor()
        {
            try
            {
                // Returns the DateTime reported by the service, not the local clock. Failures are
                // not retried, and the COM message separates the type name from the text with two
                // spaces.
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + Message);
            }
            catch (Exception p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + p_e.Message);
            }
        }


        //--------------------------------------------------------------
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // No reconnect here. Any failure surfaces as a COMException, with two spaces
                // between the type name and the text.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + Message);
            }
            catch (Exception p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + p_e.Message);
            }
        }


        //--------------------------------------------------------------
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] p_pDataOUT;
                // pArrPrograma must be an object[]. The typed output array is handed back to COM
                // as a plain object.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out p_pDataOUT);
                pDataOUT = p_pDataOUT;
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + Message);
            }
            catch (Exception p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + p_e.Message);
            }
        }


        //--------------------------------------------------------------
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // Casts the input to object[] and returns the service's integer result unchanged.
                // There is no reconnect on failure.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + Message);
            }
            catch (Exception p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + p_e.Message);
            }
        }


        //--------------------------------------------------------------
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // The input must be an object[]. Nothing is returned, so failures are visible only
                // as COMExceptions.
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + Message);
            }
            catch (Exception p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + p_e.Message);
            }
        }
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] p_pDataOUT;
                int r_data = com.EjecutarSQL((object[])pDataIN, out p_pDataOUT, out pStError);
                pDataOUT = p_pDataOUT;
                return r_data;
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects and repeats the call once after a communication error or timeout. The
                // input is cast again, so the retry sends the same array.
                InicializaServer();
                object[] p_pDataOUT;
                int r_data = com.EjecutarSQL((object[])pDataIN, out p_pDataOUT, out pStError);
                pDataOUT = p_pDataOUT;
                return r_data;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object[] p_pDataOUT;
                int r_data = com.EjecutarSQL((object[])pDataIN, out p_pDataOUT, out pStError);
                pDataOUT = p_pDataOUT;
                return r_data;
            }
            catch (Exception p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + p_e.Message);
            }
        }

        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] p_pDataOUT;
                int rData = com.Procesar((object[])pDataIn, out p_pDataOUT, out pStError);
                pDataOut = p_pDataOUT;
                return rData;
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException p_e)
            {
                // Procesar does not reconnect. Like ProgramLogin, it returns 0 with a boxed 0 as
                // output and the exception message in pStError.
                pDataOut = 0;
                pStError = p_e.Message;
                return 0;
            }
            catch (System.TimeoutException p_e)
            {
                pDataOut = 0;
                pStError = p_e.Message;
                return 0;
            }
            catch (Exception p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + p_e.Message);
            }
        }

        //--------------------------------------------------------------
        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] p_pDataOUT;
                int rData = com.Progreso((object[])pDataIn, out p_pDataOUT, out pStError);
                pDataOut = p_pDataOUT;
                return rData;
            }
            catch (System.ServiceModel.FaultException p_e)
            {
                throw new COMException(p_e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects and repeats once, as EjecutarSQL does, whereas Procesar returns 0
                // instead.
                InicializaServer();
                object[] p_pDataOUT;
                int rData = com.Progreso((object[])pDataIn, out p_pDataOUT, out pStError);
                pDataOut = p_pDataOUT;
                return rData;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object[] p_pDataOUT;
                int rData = com.Progreso((object[])pDataIn, out p_pDataOUT, out pStError);
                pDataOut = p_pDataOUT;
                return rData;
            }
            catch (Exception p_e)
            {
                throw new COMException(p_e.GetType().FullName + "  " + p_e.Message);
            }
        }

        public void Dispose()
        {
            if (com != null)
            {
                System.ServiceModel.IClientChannel channel = (System.ServiceModel.IClientChannel)com;
                // Closing a faulted channel throws, so a faulted channel is aborted and a channel
                // in any other state is closed normally.
                if (channel.State == System.ServiceModel.CommunicationState.Faulted)
                    channel.Abort();
                else
                    channel.Close();
            }
        }
    }
}
