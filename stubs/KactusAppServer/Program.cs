// Stand-in del servidor de aplicaciones Kactus (el servicio WCF KNmPlArc), que no se puede tener aquí.
// Atiende el contrato KactusComBridge.ServiceReference.IAppServerService por net.tcp y guarda todo en memoria:
// los proveedores (nombre -> filas) y las salidas son del host; el usuario y la empresa, de cada sesión.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KactusComBridge.ServiceReference;

namespace KactusAppServer
{
    public class Program
    {
        /// <param name="args">La dirección (net.tcp://localhost:8523/KACTUS) y los nombres de los proveedores</param>
        public static void Main(String[] args)
        {
            Abrir(args[0], args.Skip(1).ToArray());
            Console.WriteLine("Servidor Kactus de prueba en " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Abre el host en la dirección con los proveedores dados, sin filas
        /// </summary>
        public static ServidorKactusHost Abrir(String direccion, String[] proveedores)
        {
            var host = new ServidorKactusHost(new Uri(direccion));
            foreach (String proveedor in proveedores)
                host.Proveedores[proveedor] = new List<String>();
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None), "");
            host.Open();
            return host;
        }
    }

    public class ServidorKactusHost : ServiceHost
    {
        public readonly Dictionary<String, List<String>> Proveedores = new Dictionary<String, List<String>>();
        public readonly List<String> Salidas = new List<String>();

        public ServidorKactusHost(Uri direccion) : base(typeof(ServidorKactus), direccion)
        {
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKactus : IAppServerService
    {
        private String usuario;
        private String empresa;

        /// <summary>
        /// El host de la sesión, que debe haber hecho el login
        /// </summary>
        private ServidorKactusHost Sesion()
        {
            if (usuario == null)
                throw new FaultException("Sesión no iniciada");
            return (ServidorKactusHost)OperationContext.Current.Host;
        }

        private List<String> Filas(String proveedor)
        {
            List<String> filas;
            if (!Sesion().Proveedores.TryGetValue(proveedor, out filas))
                throw new FaultException("Proveedor desconocido: " + proveedor);
            return filas;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            if (pDataIN.Length < 2 || String.IsNullOrEmpty(pDataIN[0] as String) || String.IsNullOrEmpty(pDataIN[1] as String))
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave inválidos";
                return 1;
            }
            usuario = (String)pDataIN[0];
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public object AS_GetProviderNames()
        {
            return String.Join(",", Sesion().Proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Filas(ProviderName).Count;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Filas(ProviderName).AddRange(((String)Delta).Split('\n'));
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            List<String> filas = Filas(ProviderName);
            List<String> salida = Count == -1 ? filas : filas.Take(Count).ToList();
            RecsOut = salida.Count;
            return String.Join("\n", salida);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Filas(ProviderName).FirstOrDefault(fila => fila.StartsWith((String)Row));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Filas(ProviderName);
            return String.Join(",", Data);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            List<String> filas = Filas(ProviderName);
            filas.Add(CommandText);
            Params = filas.Count;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Sesion();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Sesion();
            empresa = (String)pDataIN[0];
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Sesion().Salidas.Add(pStCodProg);
            Console.WriteLine("Salida: " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = new object[] { true, "", empresa + "/" + pArrPrograma[0] + ".exe" };
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Sesion();
            String sentencia = pDataIN[0] as String;
            if (String.IsNullOrEmpty(sentencia))
            {
                pDataOUT = new object[0];
                pStError = "Sentencia vacía";
                return 1;
            }
            pDataOUT = new object[] { sentencia, empresa };
            pStError = "";
            return 0;
        }
    }
}
