/*
 * Runs the adapter from a console as a COM client would. It sets the server and group, logs in,
 * and then prints the provider names, every row of the provider named in the fifth argument, and
 * the server date. It returns 1 with the login error, or 0 once it reaches the end.
 */
using System;

namespace KactusComBridge.Example
{
    /// <summary>
    /// Hace la parte del cliente COM (ProgId KNmPlArcBD.KNmPlArc).
    /// Argumentos: servidor grupo usuario clave proveedor
    /// </summary>
    public class Program
    {
        public static int Main(String[] args)
        {
            var adapter = new AppServerComAdapter();
            adapter.Set_Appserver(args[0], args[1]);

            Object salida;
            String error;
            if (adapter.ProgramLogin(new Object[] { args[2], args[3] }, out salida, out error) == 1)
            {
                Console.WriteLine(error);
                return 1;
            }

            Console.WriteLine("Proveedores: " + adapter.AS_GetProviderNames());
            int recsOut;
            Object parametros = DBNull.Value, ownerData = null;
            // A Count of -1 asks for every row; Params goes as DBNull.Value and OwnerData as null.
            Object registros = adapter.AS_GetRecords(args[4], -1, out recsOut, 0, null, ref parametros, ref ownerData);
            Console.WriteLine(args[4] + " (" + recsOut + " filas):" + Environment.NewLine + registros);
            Console.WriteLine("Fecha del servidor: " + adapter.BuscarFechaServidor());
            adapter.Dispose();
            return 0;
        }
    }
}
