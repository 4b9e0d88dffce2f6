// Stand-in de la interop de la biblioteca de tipos Midas de Borland (Midas.IAppServer), que no se puede tener aquí.
// Solo los miembros que AppServerComAdapter implementa, con sus firmas.
using System;

namespace Midas
{
    public interface IAppServer
    {
        Object AS_ApplyUpdates(String ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData);

        Object AS_GetRecords(String ProviderName, int Count, out int RecsOut, int Options, String CommandText, ref Object Params, ref Object OwnerData);

        Object AS_DataRequest(String ProviderName, Object Data);

        Object AS_GetProviderNames();

        Object AS_GetParams(String ProviderName, ref Object OwnerData);

        Object AS_RowRequest(String ProviderName, Object Row, int RequestType, ref Object OwnerData);

        void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData);
    }
}
