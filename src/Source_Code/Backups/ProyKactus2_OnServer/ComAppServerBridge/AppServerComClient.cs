/*
 * Exposes a WCF application-server service to COM clients. Each public method casts the
 * variant-typed arguments to the object arrays the service contract expects, calls the shared
 * channel held in com, and turns failures into COMException. The channel exists only after
 * Set_Appserver runs, which also records the server and port, and ProgramLogin records its input
 * in g_data_in. Those three saved values let InicializaServer open a new channel and repeat the
 * login after a lost connection. Some methods then repeat the failed call once, while others
 * report the failure or return 0. Dispose closes or aborts the channel depending on its state.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;

namespace ComAppServerBridge
{
    /// <summary>
    /// COM-visible interface whose fixed Guid is the interface ID COM clients bind to. Array inputs
    /// and outputs are typed object so they can cross as variants, and the implementation casts
    /// them to the object[] shapes the service contract uses.
    /// </summary>
    [ComVisible(true)]
    [Guid("E956F9C5-0229-4D3D-A85D-31C33451674F")]
    public interface IAppServerComFacade
    {
        /// <summary>
        /// Must be called before any other member, because it is the only place the channel is
        /// created.
        /// </summary>
        void Set_Appserver(String pStServidor, String pStPuerto);

        /// <summary>
        /// Returns the service's result code; InicializaServer treats a result of 1 as a failed
        /// login and raises p_txtError.
        /// </summary>
        int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out Object pDataOut, out String pStError);
        int Progreso(object pDataIn, out Object pDataOut, out String pStError);
    }



    /// <summary>
    /// AutoDual generates a class interface that COM clients can call both late-bound and
    /// early-bound, and the ProgId is the name they create the object by.
    /// </summary>
    [Guid("208B316B-C4AB-4F62-A407-8EAC1F454EA3")]
    [ProgId("KNmDnprbBD.KNmDnprb")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class AppServerComClient:IAppServerComFacade,Midas.IAppServer,IDisposable
    {
        #region "IAppServer"

        /// <summary>
        /// Session-based channel shared by every method; it is null until Set_Appserver runs and is
        /// replaced on each reconnect.
        /// </summary>
        ServiceReference.IAppServerService com;
        /// <summary>
        /// Text appended to an exception type name when a communication or timeout failure is
        /// reported in place of the exception's own message.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last login input, replayed by InicializaServer; g_data_out and g_Txterror receive the
        /// outputs of that replay.
        /// </summary>
        Object g_data_in;
        Object g_data_out;
        String g_Txterror;
        /// <summary>
        /// Saved by Set_Appserver so that InicializaServer can open a new channel to the same
        /// endpoint.
        /// </summary>
        String g_Servidor;
        String g_Puerto;

        /// <summary>
        /// Leaves com unset, so a COM client must call Set_Appserver before making any remote call.
        /// </summary>
        public AppServerComClient()
        {

        }

        /// <summary>
        /// Reconnects after a lost channel by opening a new one and repeating the last login. Only
        /// a result of 1 throws here. ProgramLogin returns 0 when the server cannot be reached, so
        /// in that case nothing is thrown and the caller's repeated call runs on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_Servidor, g_Puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);

            }
        }

        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_Servidor = pStServidor;
            g_Puerto = pStPuerto;
            // Replaces any earlier channel in com, so every later call uses this endpoint.
            com = new ServiceWrapper<ServiceReference.IAppServerService>(pStServidor, pStPuerto).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #region IDisposable Members

        /// <summary>
        /// A faulted WCF channel can only be aborted, because Close on it throws; a channel in any
        /// other state is closed gracefully.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                    ((System.ServiceModel.IClientChannel)com).Abort();
                else
                    ((System.ServiceModel.IClientChannel)com).Close();
            }
        }

        #endregion
        #endregion

        #region "IAppServer Members"

        /// <summary>
        /// Forwards the call to the service. On a communication or timeout failure it reconnects
        /// and repeats the call once.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object vData;
            try
            {
                vData = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop marshals as a Null
                // variant rather than an Empty one.
                if (vData == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return vData;
                }
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Any exception from the reconnect or from the repeated call is thrown inside this
                // catch block. The sibling clauses below do not catch it, so it reaches the caller
                // without being wrapped.
                InicializaServer();
                vData = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (vData == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return vData;
                }
            }

            catch (TimeoutException timeProblem)
            {
                InicializaServer();
                vData = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (vData == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return vData;
                }
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalises the COM inputs before the call, then handles failures the same way as
        /// AS_ApplyUpdates.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if(CommandText == null)
            {
                CommandText = "";
            }
            // A Null variant arrives as DBNull and is turned into an empty string so it can be
            // wrapped below.
            if(Params is System.DBNull)
            {
                Params = "";
            }
            object[] arrParams;
            // The service needs an object[], so an array is passed through as is and any other
            // value is wrapped. For example, DBNull becomes {""}, 5 becomes {5}, and {1, 2} stays
            // {1, 2}.
            if (Params is object[] && !(Params is System.DBNull))
            {
                arrParams = (object[])Params;
            }
            else
            {
                arrParams = new object[] { Params };
            }

            object vData;
            try
            {
                vData = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);

                // On each successful return the caller's Params comes back as an empty string. The
                // arrParams the service passes back by ref is not copied into it.
                Params = "";
                return vData;
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                vData = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);

                Params = "";
                return vData;
            }
            catch (TimeoutException timeProblem)
            {
                InicializaServer();
                vData = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);

                Params = "";
                return vData;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// A DBNull input becomes a one-element array holding an empty string. Any other value must
        /// already be an object[], and it is cast before the try block.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arrData;
            if (!(Data is System.DBNull))
            {
                arrData = (object[])Data;
            }
            else
            {
                arrData = new object[] { "" };
            }
            try
            {
                return com.AS_DataRequest(ProviderName, arrData);
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arrData);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as AS_DataRequest: one retry after reconnecting on a lost
        /// connection, and a timeout reported with the fixed message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by ref so the service's changes to it reach the COM caller; failures
        /// are handled as in AS_DataRequest.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Row is forwarded without conversion; failures are handled as in AS_DataRequest.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Never reconnects or retries. A lost connection is reported with its own message, and a
        /// timeout with the fixed message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        #region "Clases"

        /// <summary>
        /// Saves the input before anything else, so a later reconnect replays this exact login.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;

                object[] arrItem;

                // The cast is inside the try block, so a non-array input is reported as a
                // COMException carrying only the cast's message.
                arrItem = (Object[])p_data_in;

                Object[] arrOut;
                int iRetorno = com.ProgramLogin(arrItem, out arrOut, out p_txtError);
                p_data_out = arrOut;

                return iRetorno;
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException timeProblem)
            {
                p_data_out = 0;
                p_txtError = timeProblem.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// A DBNull input becomes {""}, and any other input must already be an object[]. No failure
        /// triggers a reconnect; each one becomes a COMException with the exception type name and
        /// either the fixed message or the exception's own text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] arrItem;
            if (pDataIN is System.DBNull)
            {
                arrItem = new object[] { "" };
            }
            else
            {                
                arrItem = (Object[])pDataIN;
            }

            try
            {
                Object[] arrOut;
                int iRetorno = com.Generic(arrItem, out arrOut);
                pDataOUT = arrOut;
                return iRetorno;
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }
        /// <summary>
        /// Failures are reported as the exception type name and either the fixed message or the
        /// exception's own message, joined by two spaces. There is no reconnect. ActualizarSalidas,
        /// BuscarPathProgramaArreglo, GenerarRMT and AsignaEmpresa follow the same pattern.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(String pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pArrPrograma must be an object[]. pDataOUT receives the array the service returns and is
        /// set only when the call succeeds, since every failure throws.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT) 
        { 
            try
            {
                Object[] arrItem = (Object[])pArrPrograma;

                Object[] arrOut;
                com.BuscarPathProgramaArreglo(arrItem, pStParams, pStTipUsua, pStCodUsua, out arrOut);
                pDataOUT = arrOut;
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result unchanged; a non-array input fails the cast and is
        /// reported through the last catch clause.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                Object[] arrItem = (Object[])pDataIN;

                return com.GenerarRMT(arrItem);
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }


        /// <summary>
        /// Sends the array to the service and returns nothing; failures are handled as in
        /// BuscarFechaServidor.
        /// </summary>
        public void AsignaEmpresa(object pDataIN) 
        {
            try
            {
                Object[] arrItem = (Object[])pDataIN;

                com.AsignaEmpresa(arrItem);
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Retries once after reconnecting on a lost connection or a timeout, in the same way as
        /// Progreso.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] arrItem;
            object[] arrOut;
            int vResult;

            try
            {
                arrItem = (Object[])pDataIN;
                vResult = com.EjecutarSQL(arrItem, out arrOut, out pStError);
                pDataOUT = arrOut;
                return vResult;
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex) 
            {
                InicializaServer();
                // pDataIN is cast again because the compiler does not treat arrItem as definitely
                // assigned inside a catch block, even though the try block assigned it.
                arrItem = (Object[])pDataIN;
                vResult = com.EjecutarSQL(arrItem, out arrOut, out pStError);
                pDataOUT = arrOut;
                return vResult;
            }
            catch (TimeoutException timeProblem)
            {
                InicializaServer();
                arrItem = (Object[])pDataIN;
                vResult = com.EjecutarSQL(arrItem, out arrOut, out pStError);
                pDataOUT = arrOut;
                return vResult;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Handles failures like ProgramLogin. Communication and timeout failures return 0, with
        /// pDataOut set to the boxed 0 and pStError set to the failure message, and there is no
        /// retry.
        /// </summary>
        public int Procesar(object pDataIn, out Object pDataOut, out String pStError)
        {
            try
            {
                Object[] arrItem = (Object[])pDataIn;

                Object[] arrOut;
                int iRetorno = com.Procesar(arrItem, out arrOut, out pStError);
                pDataOut = arrOut;
                
                return iRetorno;
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (TimeoutException timeProblem)
            {
                pDataOut = 0;
                pStError = timeProblem.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Follows the same retry pattern as EjecutarSQL: reconnect, repeat the call once, and let
        /// any second failure escape without being wrapped.
        /// </summary>
        public int Progreso(object pDataIn, out Object pDataOut, out String pStError)
        {
            Object[] arrItem;
            object[] arrOut;
            int iRetorno;

            try
            {
                arrItem = (Object[])pDataIn;
                iRetorno = com.Progreso(arrItem, out arrOut, out pStError);
                pDataOut = arrOut;
                return iRetorno;
            }
            catch (System.ServiceModel.FaultException KactusEx)
            {
                throw new COMException(KactusEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                arrItem = (Object[])pDataIn;
                iRetorno = com.Progreso(arrItem, out arrOut, out pStError);
                pDataOut = arrOut;
                return iRetorno;
            }
            catch (TimeoutException timeProblem)
            {
                InicializaServer();
                arrItem = (Object[])pDataIn;
                iRetorno = com.Progreso(arrItem, out arrOut, out pStError);
                pDataOut = arrOut;
                return iRetorno;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion
    }

}
