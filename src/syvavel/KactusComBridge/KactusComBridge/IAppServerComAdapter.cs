/*
 * Declares the COM-visible interface, under a fixed GUID, through which clients reach the
 * adapter's login, SQL and other operations, each forwarded to the service method of the same
 * name.
 */
using System;
using System.Runtime.InteropServices;

namespace KactusComBridge
{
    [ComVisible(true)]
    [GuidAttribute("C7669386-6FBD-4B32-80E0-74592E9FD26D")]
    public interface IAppServerComAdapter
    {
        /// <summary>
        /// Must be called before any other member so that a service channel exists.
        /// </summary>
        void Set_Appserver(String valueA, String valueB);

        Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);

        Int32 Generic(Object pDataIN, out Object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(String pStCodProg);

        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);

        Int32 GenerarRMT(Object pDataIN);

        void AsignaEmpresa(Object pDataIN);

        Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
    }
}
