/*
 * Drives AppServerComAdapter against the in-memory test server on localhost. Each test opens its
 * own host with providers EMPLEADOS and CARGOS and logs in through Iniciar; xUnit builds a new
 * instance per test and then calls Dispose, which closes that test's adapter and host. Most tests
 * use port 8601, and the tests that close or reopen the host use 8602 to 8604. Faults raised by
 * the server are expected to reach the caller as COMException, carrying the server's message.
 */
using System;
using System.Runtime.InteropServices;
using KactusAppServer;
using Xunit;

namespace KactusComBridge.Tests
{
    /// <summary>
    /// Llama al adaptador como lo hace un cliente COM, contra el servidor Kactus de prueba abierto en localhost.
    /// Una sola clase, para que no se abran a la vez dos hosts en el mismo puerto.
    /// </summary>
    public class AppServerComAdapterTests : IDisposable
    {
        /// <summary>
        /// Reabrir replaces this host, so Dispose always closes the current one.
        /// </summary>
        private ServidorKactusHost host;
        private AppServerComAdapter adapter;

        private Int32 Iniciar(int puerto, String clave, out Object salida, out String error)
        {
            host = Program.Abrir("net.tcp://localhost:" + puerto + "/KACTUS", new[] { "EMPLEADOS", "CARGOS" });
            adapter = new AppServerComAdapter();
            adapter.Set_Appserver("localhost:" + puerto, "KACTUS");
            return adapter.ProgramLogin(new Object[] { "usuario", clave }, out salida, out error);
        }

        /// <summary>
        /// The key "clave" passes the test server's check (a non-empty user and key), so the login
        /// result is not needed here.
        /// </summary>
        private void Iniciar(int puerto = 8601)
        {
            Object salida;
            String error;
            Iniciar(puerto, "clave", out salida, out error);
        }

        /// <summary>
        /// The new host serves only EMPLEADOS, with no rows, and keeps no session from the old one,
        /// so the adapter's next call finds its channel broken.
        /// </summary>
        private void Reabrir()
        {
            host.Close();
            host = Program.Abrir(host.BaseAddresses[0].ToString(), new[] { "EMPLEADOS" });
        }

        /// <summary>
        /// The test server splits Delta on '\n' and appends each piece to EMPLEADOS, so
        /// "1;Ana\n2;Luis" adds two rows.
        /// </summary>
        private Object Agregar(String filas)
        {
            int errores;
            Object ownerData = null;
            return adapter.AS_ApplyUpdates("EMPLEADOS", filas, 0, out errores, ref ownerData);
        }

        /// <summary>
        /// A cantidad of -1 returns every row; otherwise the first cantidad rows are returned,
        /// joined by '\n'.
        /// </summary>
        private Object Registros(int cantidad, out int recsOut)
        {
            Object parametros = DBNull.Value, ownerData = null;
            return adapter.AS_GetRecords("EMPLEADOS", cantidad, out recsOut, 0, null, ref parametros, ref ownerData);
        }

        /// <summary>
        /// The adapter is disposed before the host that it talks to is closed.
        /// </summary>
        public void Dispose()
        {
            adapter.Dispose();
            host.Close();
        }

        [Fact]
        public void ProgramLogin_devuelve_el_usuario_o_el_error()
        {
            Object salida;
            String error;
            Assert.Equal(0, Iniciar(8601, "clave", out salida, out error));
            Assert.Equal(new Object[] { "usuario" }, (Object[])salida);

            // This uses the same adapter with an empty key, so the test server rejects it with
            // code 1.
            Assert.Equal(1, adapter.ProgramLogin(new Object[] { "usuario", "" }, out salida, out error));
            Assert.Equal("Usuario o clave inválidos", error);
        }

        [Fact]
        public void AS_GetProviderNames_devuelve_los_proveedores()
        {
            Iniciar();
            // The test server joins the provider names with commas.
            Assert.Equal("EMPLEADOS,CARGOS", adapter.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams_devuelve_cuantas_filas_tiene_el_proveedor()
        {
            Iniciar();
            Agregar("1;Ana\n2;Luis");
            Object ownerData = null;
            // The test server answers with the provider's row count, so two added rows give 2.
            Assert.Equal(2, adapter.AS_GetParams("EMPLEADOS", ref ownerData));
        }

        [Fact]
        public void AS_ApplyUpdates_devuelve_DBNull_y_guarda_las_filas()
        {
            Iniciar();
            // The test server returns null from AS_ApplyUpdates, so this expects the adapter to
            // hand back DBNull.Value in its place.
            Assert.Equal(DBNull.Value, Agregar("1;Ana\n2;Luis"));
            int recsOut;
            Assert.Equal("1;Ana\n2;Luis", Registros(-1, out recsOut));
        }

        [Fact]
        public void AS_GetRecords_acepta_Params_DBNull_y_CommandText_null()
        {
            Iniciar();
            Agregar("1;Ana\n2;Luis\n3;Eva");
            int recsOut;
            // Three rows with a Count of 2 give the first two rows, "1;Ana\n2;Luis", and a RecsOut
            // of 2.
            Assert.Equal("1;Ana\n2;Luis", Registros(2, out recsOut));
            Assert.Equal(2, recsOut);
        }

        [Fact]
        public void AS_RowRequest_devuelve_la_fila_pedida()
        {
            Iniciar();
            Agregar("1;Ana\n2;Luis");
            Object ownerData = null;
            // The test server returns the first row that starts with Row; "2;" matches "2;Luis".
            Assert.Equal("2;Luis", adapter.AS_RowRequest("EMPLEADOS", "2;", 0, ref ownerData));
        }

        [Fact]
        public void AS_DataRequest_envia_un_arreglo_o_DBNull()
        {
            Iniciar();
            Assert.Equal("a,b", adapter.AS_DataRequest("EMPLEADOS", new Object[] { "a", "b" }));
            // The test server joins Data with commas, so the expected "" means DBNull arrived
            // there as an empty array.
            Assert.Equal("", adapter.AS_DataRequest("EMPLEADOS", DBNull.Value));
        }

        [Fact]
        public void AS_Execute_devuelve_Params()
        {
            Iniciar();
            Agregar("1;Ana");
            Object parametros = null, ownerData = null;
            adapter.AS_Execute("EMPLEADOS", "2;Luis", ref parametros, ref ownerData);
            // The test server appends CommandText as a row and puts the new count in Params: one
            // row plus "2;Luis" gives 2.
            Assert.Equal(2, parametros);
        }

        [Fact]
        public void Generic_devuelve_los_datos()
        {
            Iniciar();
            Object salida;
            // The test server echoes the array back and returns its length.
            Assert.Equal(2, adapter.Generic(new Object[] { "x", 5 }, out salida));
            Assert.Equal(new Object[] { "x", 5 }, (Object[])salida);
        }

        [Fact]
        public void BuscarFechaServidor_devuelve_la_fecha_del_servidor()
        {
            Iniciar();
            // The server runs on this machine, so its date must fall within a minute of the local
            // one.
            Assert.InRange(adapter.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_llega_al_servidor()
        {
            Iniciar();
            adapter.ActualizarSalidas("NOM01");
            // Salidas lives on the host, in this same process, so the test can read it directly.
            Assert.Contains("NOM01", host.Salidas);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_lleva_la_empresa_asignada()
        {
            Iniciar();
            // The company is kept per session on the server, so it has to be set on this session
            // before the path is asked for; the path is empresa + "/" + program + ".exe".
            adapter.AsignaEmpresa(new Object[] { "ACME" });
            Object salida;
            adapter.BuscarPathProgramaArreglo(new Object[] { "NOM01" }, "", "A", "usuario", out salida);
            Assert.Equal(new Object[] { true, "", "ACME/NOM01.exe" }, (Object[])salida);
        }

        [Fact]
        public void GenerarRMT_devuelve_el_resultado_del_servidor()
        {
            Iniciar();
            // The test server returns the length of the array, here 3.
            Assert.Equal(3, adapter.GenerarRMT(new Object[] { "a", "b", "c" }));
        }

        [Fact]
        public void EjecutarSQL_devuelve_los_datos_o_el_error()
        {
            Iniciar();
            Object salida;
            String error;
            Assert.Equal(0, adapter.EjecutarSQL(new Object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal("SELECT 1", ((Object[])salida)[0]);

            // An empty statement gives code 1 and the error text, without raising a fault.
            Assert.Equal(1, adapter.EjecutarSQL(new Object[] { "" }, out salida, out error));
            Assert.Equal("Sentencia vacía", error);
        }

        [Fact]
        public void Una_falla_del_servidor_llega_como_COMException_con_su_mensaje()
        {
            Iniciar();
            Object ownerData = null;
            // "NADA" is not a provider, so the test server raises a FaultException; the adapter is
            // expected to rethrow it as a COMException with the same Message.
            var ex = Assert.Throws<COMException>(() => adapter.AS_GetParams("NADA", ref ownerData));
            Assert.Equal("Proveedor desconocido: NADA", ex.Message);
        }

        [Fact]
        public void Al_caer_la_conexion_se_conecta_e_inicia_sesion_de_nuevo()
        {
            // After Reabrir, the rows come back empty with a count of 0. That can only happen if
            // the adapter reconnected and logged in again, because the new host rejects calls from
            // a session without a login.
            Iniciar(8602);
            Reabrir();
            int recsOut;
            Assert.Equal("", Registros(-1, out recsOut));
            Assert.Equal(0, recsOut);
        }

        [Fact]
        public void Al_caer_la_conexion_con_un_login_fallido_da_el_error_del_login()
        {
            Object salida;
            String error;
            // The login fails here with an empty key, so the adapter's new login after Reabrir
            // fails too, and its error is expected as the COMException message.
            Iniciar(8603, "", out salida, out error);
            Reabrir();
            int recsOut;
            var ex = Assert.Throws<COMException>(() => Registros(-1, out recsOut));
            Assert.Equal("Usuario o clave inválidos", ex.Message);
        }

        [Fact]
        public void Generic_sin_servidor_da_COMException()
        {
            Iniciar(8604);
            // The host is not reopened, so nothing listens on the port when Generic is called.
            host.Close();
            Object salida;
            Assert.Throws<COMException>(() => adapter.Generic(new Object[] { "x" }, out salida));
        }

        [Fact]
        public void Generic_despues_de_Dispose_da_COMException()
        {
            Iniciar();
            // Calls made after Dispose are expected to fail as COMException.
            adapter.Dispose();
            Object salida;
            Assert.Throws<COMException>(() => adapter.Generic(new Object[] { "x" }, out salida));
        }
    }
}
