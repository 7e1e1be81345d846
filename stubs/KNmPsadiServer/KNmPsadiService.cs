// Stand-in for the application server's KNmPsadiWCF service: no database or programs behind it;
// each operation answers from what it received and prints one line for each call.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Text;
using KNmPsadiBD.ServiceReference;

namespace KNmPsadiServer
{
    /// <summary>
    /// One instance a session; every operation but ProgramLogin needs the session to have logged in.
    /// Mono sends a FaultException's message to the client only with IncludeExceptionDetailInFaults.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmPsadiService : IKNmPsadiWCF
    {
        private string m_usuario;
        private readonly List<string> m_proveedores = new List<string>();

        /// <summary>
        /// Prints the call and refuses it with a fault when the session has not logged in.
        /// </summary>
        private void Recibe(string p_operacion, params object[] p_valores)
        {
            Console.WriteLine(p_operacion + "(" + Lista(p_valores) + ")");
            if (m_usuario == null && p_operacion != "ProgramLogin")
            {
                throw new FaultException(p_operacion + ": la sesión no ha ingresado con ProgramLogin");
            }
        }

        private static string Lista(object[] p_valores)
        {
            return string.Join(", ", Array.ConvertAll(p_valores, Texto));
        }

        private static string Texto(object p_valor)
        {
            object[] arr = p_valor as object[];
            if (arr != null)
            {
                return "[" + Lista(arr) + "]";
            }
            byte[] bytes = p_valor as byte[];
            if (bytes != null)
            {
                return "\"" + Encoding.UTF8.GetString(bytes) + "\"";
            }
            return p_valor is string ? "\"" + p_valor + "\"" : p_valor == null ? "null" : p_valor.ToString();
        }

        private void Proveedor(string p_nombre)
        {
            if (!m_proveedores.Contains(p_nombre))
            {
                m_proveedores.Add(p_nombre);
            }
        }

        #region Midas
        /// <summary>
        /// An empty delta is the one error the stand-in reports; otherwise there is nothing to report.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Recibe("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Proveedor(ProviderName);
            ErrorCount = Delta == null || Texto(Delta) == "\"\"" ? 1 : 0;
            if (ErrorCount == 0)
            {
                return null;
            }
            return ProviderName + ": delta vacío";
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Recibe("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            Proveedor(ProviderName);
            RecsOut = Count;
            return Encoding.UTF8.GetBytes(ProviderName + ": " + CommandText + " " + Texto(Params));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Recibe("AS_DataRequest", ProviderName, Data);
            Proveedor(ProviderName);
            return ProviderName + ": " + Texto(Data);
        }

        /// <summary>
        /// The providers this session has called, comma separated.
        /// </summary>
        public object AS_GetProviderNames()
        {
            Recibe("AS_GetProviderNames");
            return string.Join(",", m_proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Recibe("AS_GetParams", ProviderName, OwnerData);
            Proveedor(ProviderName);
            return ProviderName + ": " + Texto(OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Recibe("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            Proveedor(ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Recibe("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Proveedor(ProviderName);
            Params = ProviderName + ": " + CommandText;
        }
        #endregion Midas

        /// <summary>
        /// pDataIN holds user and password; both non-empty log the session in.
        /// </summary>
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibe("ProgramLogin", (object)pDataIN);
            string usuario = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            string clave = pDataIN != null && pDataIN.Length > 1 ? Convert.ToString(pDataIN[1]) : "";
            if (usuario.Length == 0 || clave.Length == 0)
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave vacíos";
                return 1;
            }
            m_usuario = usuario;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Recibe("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Recibe("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Recibe("ActualizarSalidas", pStCodProg);
        }

        /// <summary>
        /// One path for each program, under the user type and user code.
        /// </summary>
        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Recibe("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = Array.ConvertAll(pArrPrograma, p => (object)(pStTipUsua + "/" + pStCodUsua + "/" + p + " " + pStParams));
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Recibe("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Recibe("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Eco("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Eco("Procesar", pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Eco("Progreso", pDataIn, out pDataOut, out pStError);
        }

        /// <summary>
        /// Hands the input back and answers how many values it held.
        /// </summary>
        private int Eco(string p_operacion, object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Recibe(p_operacion, (object)pDataIn);
            pDataOut = pDataIn;
            pStError = "";
            return pDataIn.Length;
        }
    }
}
