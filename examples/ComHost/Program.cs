// Plays the COM host's part (the Delphi MIDAS client that loads KNmDnprbBD.KNmDnprb):
// ComHost.exe HOST PORT USER PASSWORD
using System;
using System.Runtime.InteropServices;
using ComAppServerBridge;

namespace ComHost
{
    /// <summary>
    /// Runs one pass over the bridge as a COM host would, through a single AppServerComClient seen
    /// as two interfaces, and turns the outcome into an exit code: 0 when every call returned, 1
    /// when the login is refused, 2 on a COMException.
    /// </summary>
    public static class Program
    {
        public static int Main(String[] args)
        {
            // Both fachada and proveedor refer to this one object, so the login done through
            // fachada also applies to the provider calls made through proveedor.
            AppServerComClient cliente = new AppServerComClient();
            IAppServerComFacade fachada = cliente;
            Midas.IAppServer proveedor = cliente;
            try
            {
                // Host and port go in before any other call; with fewer than four arguments the
                // indexing here or below throws IndexOutOfRangeException, which the COMException
                // handler does not catch.
                fachada.Set_Appserver(args[0], args[1]);
                Object datosLogin;
                String error;
                // A nonzero result leaves through the early return 1, after the error text has
                // been printed.
                int retorno = fachada.ProgramLogin(new Object[] { args[2], args[3] }, out datosLogin, out error);
                Console.WriteLine("ProgramLogin: " + retorno + " " + error);
                if (retorno != 0)
                    return 1;
                // The company set here is what BuscarPathProgramaArreglo later builds its paths
                // from: against the in-memory server, "NOMINA" comes back as "EMP01/NOMINA".
                fachada.AsignaEmpresa(new Object[] { "EMP01" });

                int errores;
                Object owner = null;
                // owner starts as null and is passed by ref, so whatever this call leaves in it is
                // handed on to AS_GetRecords.
                proveedor.AS_ApplyUpdates("dspEmpleados", new Object[] { "Ana", "Luis", "Marta" }, 0, out errores, ref owner);
                Console.WriteLine("AS_ApplyUpdates: " + errores + " errores");
                Console.WriteLine("AS_GetProviderNames: " + proveedor.AS_GetProviderNames());

                int registros;
                Object parametros = new Object[] { new Object[] { "EMPRESA", "EMP01" } };
                // A Count of -1 asks for all records, and registros receives how many came back.
                Object datos = proveedor.AS_GetRecords("dspEmpleados", -1, out registros, 0, null, ref parametros, ref owner);
                // The cast assumes the reply is an Object array; any other shape throws
                // InvalidCastException.
                Console.WriteLine("AS_GetRecords: " + registros + " registros: " + String.Join(", ", (Object[])datos));

                Object salida;
                Console.WriteLine("Generic: " + fachada.Generic(new Object[] { "a", "b" }, out salida));
                Console.WriteLine("BuscarFechaServidor: " + fachada.BuscarFechaServidor());
                fachada.BuscarPathProgramaArreglo(new Object[] { "NOMINA" }, "", "U", args[2], out salida);
                Console.WriteLine("BuscarPathProgramaArreglo: " + String.Join(", ", (Object[])salida));
                retorno = fachada.EjecutarSQL(new Object[] { "SELECT 1" }, out salida, out error);
                Console.WriteLine("EjecutarSQL: " + retorno + " " + String.Join(", ", (Object[])salida));
                return 0;
            }
            catch (COMException ex)
            {
                Console.WriteLine("COMException: " + ex.Message);
                return 2;
            }
            finally
            {
                // Runs on every way out, including the early return 1.
                cliente.Dispose();
            }
        }
    }
}
