using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using ComAppServerBridge;
using Xunit;

namespace ComAppServerBridge.Tests
{
    public class AppServerComClientTests : IDisposable
    {
        readonly int puerto;
        ServiceHost servidor;
        readonly AppServerComClient cliente = new AppServerComClient();

        public AppServerComClientTests()
        {
            // Port 0 lets the system pick a free port; the listener is stopped so that the host
            // can bind to that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            servidor = AppServer.AppServerService.Abrir(puerto);
            cliente.Set_Appserver("localhost", puerto.ToString());
        }

        /// <summary>
        /// Closes the client and then whichever host is current, since the reconnection test
        /// replaces servidor.
        /// </summary>
        public void Dispose()
        {
            cliente.Dispose();
            servidor.Close();
        }

        void Ingresar()
        {
            Object datos;
            String error;
            Assert.Equal(0, cliente.ProgramLogin(new Object[] { "ana", "clave" }, out datos, out error));
        }

        [Fact]
        public void ProgramLogin_AceptaUsuarioYRechazaUsuarioVacio()
        {
            Object datos;
            String error;
            Assert.Equal(1, cliente.ProgramLogin(new Object[] { "", "clave" }, out datos, out error));
            Assert.NotEmpty(error);
            Assert.Equal(0, cliente.ProgramLogin(new Object[] { "ana", "clave" }, out datos, out error));
            Assert.Equal(new Object[] { "ana" }, (Object[])datos);
        }

        [Fact]
        public void Proveedor_EscribeYLeeRegistros()
        {
            Ingresar();
            Midas.IAppServer proveedor = cliente;
            int errores;
            Object owner = null;
            Assert.Equal(DBNull.Value, proveedor.AS_ApplyUpdates("dspPrueba", new Object[] { "uno", "dos" }, 0, out errores, ref owner));
            Assert.Equal(0, errores);

            int registros;
            Object parametros = new Object[] { new Object[] { "EMPRESA", "EMP01" } };
            Object datos = proveedor.AS_GetRecords("dspPrueba", -1, out registros, 0, null, ref parametros, ref owner);
            Assert.Equal(new Object[] { "uno", "dos" }, (Object[])datos);
            Assert.Equal(2, registros);
            Assert.Equal("", parametros);
            Assert.Contains("dspPrueba", ((String)proveedor.AS_GetProviderNames()).Split(';'));

            Assert.Equal(new Object[] { "" }, (Object[])proveedor.AS_DataRequest("dspPrueba", DBNull.Value));
            Assert.Equal("fila", proveedor.AS_RowRequest("dspPrueba", "fila", 0, ref owner));
            owner = "dueno";
            Assert.Equal("dueno", proveedor.AS_GetParams("dspPrueba", ref owner));
            Object parametrosExec = null;
            proveedor.AS_Execute("dspPrueba", "DELETE", ref parametrosExec, ref owner);
            Assert.Equal("DELETE", owner);
        }

        [Fact]
        public void ServiciosDelServidor_Responden()
        {
            Ingresar();
            Object salida;
            // The same conversion applies here: DBNull.Value becomes { "" }, whose length of 1 is
            // what Generic returns.
            Assert.Equal(1, cliente.Generic(DBNull.Value, out salida));
            Assert.Equal(new Object[] { "" }, (Object[])salida);
            // Client and server run on the same machine, so a one-minute margin on either side is
            // enough.
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            cliente.AsignaEmpresa(new Object[] { "EMP01" });
            cliente.BuscarPathProgramaArreglo(new Object[] { "NOMINA" }, "", "U", "ana", out salida);
            // The path is company + "/" + program, so AsignaEmpresa has to run first.
            Assert.Equal(new Object[] { "EMP01/NOMINA" }, (Object[])salida);
            Assert.Equal(3, cliente.GenerarRMT(new Object[] { 1, 2, 3 }));
            // Only checked not to throw.
            cliente.ActualizarSalidas("NOMINA");
        }

        [Fact]
        public void SqlYProcesos_DevuelvenResultado()
        {
            Ingresar();
            Object salida;
            String error;
            Assert.Equal(0, cliente.EjecutarSQL(new Object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new Object[] { "SELECT 1" }, (Object[])salida);
            Assert.Equal(0, cliente.Procesar(new Object[] { "P1" }, out salida, out error));
            Assert.Equal(new Object[] { "P1" }, (Object[])salida);
            Assert.Equal(0, cliente.Progreso(new Object[] { "P1" }, out salida, out error));
            Assert.Equal("", error);
        }

        [Fact]
        public void SesionPerdida_SeReconectaYRepiteLaLlamada()
        {
            Ingresar();
            // The restarted host opens a new session whose user is still null, and Ingresar is not
            // called again. So this call succeeds only if the client opens a new session and logs
            // in again. registros is 0 because dspPerdida has never been written.
            servidor.Close();
            servidor = AppServer.AppServerService.Abrir(puerto);

            int registros;
            Object parametros = DBNull.Value;
            Object owner = null;
            ((Midas.IAppServer)cliente).AS_GetRecords("dspPerdida", -1, out registros, 0, "", ref parametros, ref owner);
            Assert.Equal(0, registros);

            // A second restart checks the same recovery for a facade method.
            servidor.Close();
            servidor = AppServer.AppServerService.Abrir(puerto);
            Object salida;
            String error;
            Assert.Equal(0, cliente.EjecutarSQL(new Object[] { "SELECT 2" }, out salida, out error));
            Assert.Equal(new Object[] { "SELECT 2" }, (Object[])salida);
        }

        [Fact]
        public void ErrorDelServidor_LlegaComoCOMException()
        {
            Object salida;
            // With no login, the server faults with text naming ProgramLogin; finding that text in
            // the message shows the client carries the fault text over.
            COMException ex = Assert.Throws<COMException>(() => cliente.Generic(new Object[] { "x" }, out salida));
            Assert.Contains("ProgramLogin", ex.Message);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            Ingresar();
            cliente.Dispose();
            Object salida;
            // After Dispose the client raises COMException instead of reconnecting.
            Assert.Throws<COMException>(() => cliente.Generic(new Object[] { "x" }, out salida));
        }
    }
}
