// Stand-in for the Kactus app server (a whole ERP back end, not rebuilt here): a plain WCF service of the
// contract IAppServerService that keeps its data in memory, so that the bridge has something real to call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using ComAppServerBridge.ServiceReference;
using KactusDiscovery;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IAppServerService
    {
        static readonly Dictionary<String, List<Object>> registros = new Dictionary<String, List<Object>>();
        String usuario;
        String empresa;
        String programa;

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IAppServerService),
                new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + puerto + "/");
            SerializadorTiposConocidos.Aplicar(endpoint.Contract);
            host.Open();
            return host;
        }

        public static void Main(String[] args)
        {
            Abrir(int.Parse(args[0]));
            Console.WriteLine("Servidor de aplicaciones (stand-in) escuchando en net.tcp://localhost:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        void ValidarSesion()
        {
            if (usuario == null)
                throw new FaultException("No hay una sesion iniciada: ejecute ProgramLogin");
        }

        List<Object> Proveedor(String nombre)
        {
            lock (registros)
            {
                if (!registros.ContainsKey(nombre))
                    registros[nombre] = new List<Object>();
                return registros[nombre];
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if (String.IsNullOrEmpty(pDataIN[0] as String) || String.IsNullOrEmpty(pDataIN[1] as String))
            {
                pStError = "Usuario o clave vacios";
                return 1;
            }
            usuario = (String)pDataIN[0];
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidarSesion();
            List<Object> lista = Proveedor(ProviderName);
            lock (lista)
                lista.AddRange(Delta as object[] ?? new object[] { Delta });
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            ValidarSesion();
            List<Object> lista = Proveedor(ProviderName);
            object[] salida;
            lock (lista)
                salida = (Count >= 0 ? lista.Take(Count) : lista).ToArray();
            RecsOut = salida.Length;
            return salida;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ValidarSesion();
            return Data;
        }

        public object AS_GetProviderNames()
        {
            ValidarSesion();
            lock (registros)
                return String.Join(";", registros.Where(r => r.Value.Count > 0).Select(r => r.Key));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            ValidarSesion();
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            ValidarSesion();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            ValidarSesion();
            OwnerData = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            ValidarSesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidarSesion();
            programa = pStCodProg;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = pArrPrograma.Select(p => (object)(empresa + "/" + p)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidarSesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidarSesion();
            empresa = (String)pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Ejecutar(pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Ejecutar(pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Ejecutar(pDataIn, out pDataOut, out pStError);
        }

        int Ejecutar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            ValidarSesion();
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }
    }
}
