/*
 * Exposes a COM-visible object that forwards each call from a COM client to a WCF service channel
 * of type IAppServerService and turns service errors into COMException. Set_Appserver must run
 * first: it stores the server and group and builds the channel in com. ProgramLogin then records
 * its input in g_data_in. On CommunicationException or TimeoutException, several methods call
 * InicializaServer, which rebuilds the channel from those stored values, replays the login and
 * retries the call once; the other methods report those errors directly. Dispose closes or aborts
 * the channel.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using System.ServiceModel.Channels;

namespace KactusComBridge
{
    /// <summary>
    /// Registered for COM under the given ProgId and GUID; AutoDual lets clients call the public
    /// methods through a generated dual class interface as well as through the implemented
    /// interfaces.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("64F73411-9351-44CA-9B54-E784E0E77EF3")]
    [ProgId("KNmPlArcBD.KNmPlArc")]
    public class AppServerComAdapter :
        IAppServerComAdapter,
        Midas.IAppServer,
        IDisposable
    {

        /// <summary>
        /// Service channel used by every forwarding method. It is null until Set_Appserver runs, so
        /// an earlier call fails with NullReferenceException, which the general catch clause
        /// reports as a COMException prefixed by that type name. InicializaServer replaces it.
        /// </summary>
        private ServiceReference.IAppServerService com;
        /// <summary>
        /// g_data_in holds the last login input so InicializaServer can replay it; g_data_out and
        /// g_Txterror receive the outputs of that replay.
        /// </summary>
        private Object g_data_in, g_data_out;
        private String g_Txterror;
        /// <summary>
        /// Fixed message appended after the exception type name when a timeout or communication
        /// failure is reported instead of retried.
        /// </summary>
        private const String MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Server and group from the last Set_Appserver call, kept so InicializaServer can rebuild
        /// the channel.
        /// </summary>
        private String g_servidor;
        private String g_grupo;

        /// <summary>
        /// Constructor
        /// </summary>
        public AppServerComAdapter()
        {
        }
        
        /// <summary>
        /// Reconnects after a lost channel: rebuilds it from g_servidor and g_grupo, then replays
        /// ProgramLogin with the stored input, so it relies on Set_Appserver and ProgramLogin
        /// having run before. A login result of 1 becomes a COMException carrying the server's
        /// error text. Any other result lets the caller go on to its retry, including the 0 that
        /// ProgramLogin returns when the replay itself hits a communication error or timeout.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_grupo);
            //For Com
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        #region "Implementación Metodo Standard AppServerWCF"

        /// <summary>
        /// Setea el nombre del servidor y el grupo al que hace el login
        /// </summary>
        /// <param name="valueA">Nombre el servidor al cual se logea</param>
        /// <param name="valueB">Grupo al cual hace el login</param>
        public void Set_Appserver(String valueA, String valueB)
        {
            g_servidor = valueA;
            g_grupo = valueB;

            // Builds a new channel from the server and group; the wrapper is used only to obtain
            // Channel, and that value replaces whatever com held.
            this.com = new KactusDiscovery.ServiceWrapper<ServiceReference.IAppServerService>(valueA, valueB).Channel;
        }

        /// <summary>
        /// Função Virtual Herdada
        /// </summary>
        public Object AS_ApplyUpdates(String ProviderName, Object Delta, int MaxErrors,
                                      out int ErrorCount, ref Object OwnerData)
        {
            // Catch order matters: FaultException derives from CommunicationException, so it must
            // be caught first to be reported as a plain COMException rather than treated as a lost
            // connection and retried; TimeoutException is not a CommunicationException and needs
            // its own clause.
            try
            {
                Object Result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop passes to the
                // client as a null variant rather than an empty reference.
                if (Result == null)
                    return DBNull.Value;
                else
                    return Result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Single retry after reconnecting; an exception thrown here is not caught by the
                // later catch clauses of this try, so it leaves the method without COMException
                // wrapping.
                InicializaServer();
                Object Result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (Result == null)
                    return DBNull.Value;
                else
                    return Result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                Object Result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (Result == null)
                    return DBNull.Value;
                else
                    return Result;
            }
            catch (Exception ex)
            {
                // Unexpected errors keep their type name, joined to the message with no separator,
                // e.g. "System.InvalidCastException" followed directly by the message text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        /// <summary>
        /// Função Virtual Herdada
        /// </summary>
        public Object AS_GetRecords(String ProviderName, int Count, out int RecsOut, int Options,
                                    String CommandText, ref Object Params, ref Object OwnerData)
        {
            // Normalizes COM input before the call: a null CommandText becomes an empty string and
            // a DBNull Params becomes "", so the service always receives a string and an array.
            if (CommandText == null)
                CommandText = "";

            if (Params is DBNull)
                Params = "";

            // The service takes Object[], so a scalar is wrapped in a one-element array. Example:
            // DBNull becomes "" above, is not an array, and ends as { "" }; an Object[] from the
            // client passes through unchanged.
            Object[] aParams;
            if ((Params is Object[]) && !(Params is DBNull))
                aParams = (Object[])Params;
            else
            {
                aParams = new Object[1];
                aParams[0] = Params;
            }

            try
            {
                Object Result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aParams, ref OwnerData);
                // The caller's Params is reset to an empty string after the call instead of
                // receiving the array returned through aParams.
                Params = "";
                return Result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                Object Result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aParams, ref OwnerData);
                Params = "";
                return Result;
            }
            catch (TimeoutException)
            {
                // Like AS_ApplyUpdates, a timeout here also reconnects and retries once, unlike
                // AS_DataRequest and the methods after it.
                InicializaServer();
                Object Result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aParams, ref OwnerData);
                Params = "";
                return Result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        /// <summary>
        /// Função Virtual Herdada
        /// </summary>
        public Object AS_DataRequest(String ProviderName, Object Data)
        {
            object[] aParams;

            // A non-DBNull Data must already be an Object[]; the cast sits outside the try, so any
            // other type throws InvalidCastException straight to the caller. DBNull becomes the
            // one-element array { "" }.
            if (!(Data is DBNull))
                aParams = (Object[])Data;
            else
            {
                aParams = new Object[1];
                aParams[0] = "";
            }

            try
            {
                return this.com.AS_DataRequest(ProviderName, aParams);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Only a communication failure reconnects and retries; a timeout is reported with
                // the inactivity message.
                InicializaServer();
                return this.com.AS_DataRequest(ProviderName, aParams);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Funcion virtual herdado o sobreescrito
        /// </summary>
        public Object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Same reconnect-and-retry-once path as AS_DataRequest; timeouts are not retried.
                InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Funcion virtual herdado o sobreescrito
        /// </summary>
        public Object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // OwnerData is passed by reference to the retried call as well, so the client
                // receives whatever the successful call returns in it.
                InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Funcion virtual herdado o sobreescrito
        /// </summary>
        public Object AS_RowRequest(String ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {
            try
            {
                // Row goes to the service unchanged; only a lost connection triggers a reconnect
                // and one retry.
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Funcion virtual herdado o sobreescrito
        /// </summary>
        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                // AS_Execute never reconnects: communication failures are reported with the
                // exception message alone and timeouts with the inactivity message.
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        /// <summary>
        /// Funcion virtual herdado o sobreescrito
        /// </summary>
        public Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
        {
            try
            {
                // Stored before the call, even when the login later fails, so InicializaServer
                // replays exactly this input.
                g_data_in = p_data_in;

                // The cast is inside the try, so a non-array input becomes a COMException carrying
                // only the cast error message.
                var objets_in = (Object[])p_data_in;
                Object[] objets_out;

                int Result = this.com.ProgramLogin(objets_in, out objets_out, out p_txtError);
                p_data_out = objets_out;
                return Result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                // Communication errors and timeouts do not throw here: the result is 0, p_data_out
                // is the boxed integer 0 and p_txtError holds the exception message. Because
                // InicializaServer only rejects a result of 1, a replayed login that fails this
                // way does not stop the retry.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        public Int32 Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] parameters;
            // DBNull input becomes { "" }; anything else must be an Object[], and for other types
            // the cast outside the try throws InvalidCastException directly.
            if ((pDataIN is DBNull))
            {
                parameters = new Object[1];
                parameters[0] = "";
            }
            else
                parameters = (Object[])pDataIN;

            try
            {
                Object[] objets_out;
                Int32 Result = this.com.Generic(parameters, out objets_out);
                pDataOUT = objets_out;
                return Result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                // Generic does not reconnect; a lost connection is reported the same way as a
                // timeout.
                throw new COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                // From here on, messages put two spaces between the exception type name and the
                // text.
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(String pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Dejo esta funcion para ver como hacer con el arreglo de objetos.
        /// </summary>
        /// <param name="pArrPrograma">Es un arreglo de objetos del Programa al que hace referencia.</param>
        /// <param name="pStParams">Parametros del programa</param>
        /// <param name="pStTipUsua">Tipo de usuario</param>
        /// <param name="pStCodUsua">Codigo de usuario</param>
        /// <param name="pDataOUT">Son tres posiciones exitoLectura.ToString() + "|" + pStError + "|" + pStLocation.</param>
        public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT)
        {
            try
            {
                // A non-array pArrPrograma fails this cast and is reported by the general clause
                // with its type name.
                var objets_in = (Object[])pArrPrograma;
                Object[] objets_out;

                this.com.BuscarPathProgramaArreglo(objets_in, pStParams, pStTipUsua, pStCodUsua, out objets_out);

                pDataOUT = objets_out;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public Int32 GenerarRMT(Object pDataIN)
        {
            try
            {
                // Cast inside the try, so a non-array input is reported by the general clause
                // rather than thrown raw.
                object[] parameters = (Object[])pDataIN;
                return this.com.GenerarRMT(parameters);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                var parameters = (Object[])pDataIN;
                this.com.AsignaEmpresa(parameters);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)
        {
            try
            {
                var parameters = (Object[])pDataIN;
                Object[] objets_out;

                var Result = this.com.EjecutarSQL(parameters, out objets_out, out pStError);
                pDataOUT = objets_out;

                return Result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // EjecutarSQL is the only method after ProgramLogin that reconnects and retries,
                // for both communication errors and timeouts; the cast is repeated because the
                // first one's variable is scoped to the try block.
                InicializaServer();
                var parameters = (Object[])pDataIN;
                Object[] objets_out;
                var Result = this.com.EjecutarSQL(parameters, out objets_out, out pStError);
                pDataOUT = objets_out;
                return Result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var parameters = (Object[])pDataIN;
                Object[] objets_out;
                var Result = this.com.EjecutarSQL(parameters, out objets_out, out pStError);
                pDataOUT = objets_out;
                return Result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Closes or aborts the channel most recently created by Set_Appserver, and does nothing
        /// when none was created. The cast relies on the WCF channel also implementing
        /// IClientChannel.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)// if the channel encountred a fault while sending messages to the service
                    ((IClientChannel)com).Abort();// Abort it (otherwise Close() would throw)
                else
                    ((IClientChannel)com).Close();// else close the client and free it's resources
            }
        }
        #endregion
    }

}
