using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using KNmPsadiBD;
using Xunit;

namespace KNmPsadiBD.Tests
{
    /// <summary>
    /// Runs KNmPsadi as its caller does, against the application-server stand-in on a loopback port.
    /// All server tests stay in this class so that xunit runs them one after another.
    /// </summary>
    public class KNmPsadiTests : IDisposable
    {
        /// <summary>
        /// The port is fixed, so two hosts opened at once would clash.
        /// </summary>
        private const string Direccion = "127.0.0.1:18731";
        private const string Servicio = "KNmPsadiWCF";
        /// <summary>
        /// The field initializer runs before the constructor body, so the host is listening before
        /// Set_Appserver. The field is not readonly because ReiniciaServidor replaces it.
        /// </summary>
        private ServiceHost m_host = KNmPsadiServer.Program.Open(Direccion, Servicio);
        private readonly KNmPsadi m_knm = new KNmPsadi();

        public KNmPsadiTests()
        {
            m_knm.Set_Appserver(Direccion, Servicio);
        }

        /// <summary>
        /// The client is disposed before the host is closed.
        /// </summary>
        public void Dispose()
        {
            m_knm.Dispose();
            m_host.Close();
        }

        private int Ingresa(string p_clave, out object p_data_out, out string p_txtError)
        {
            return m_knm.ProgramLogin(new object[] { "usuario", p_clave }, out p_data_out, out p_txtError);
        }

        private void Ingresa()
        {
            object data_out;
            string txtError;
            Assert.Equal(0, Ingresa("clave", out data_out, out txtError));
        }

        /// <summary>
        /// Closes the server and opens it again, so the client's channel is lost.
        /// </summary>
        private void ReiniciaServidor()
        {
            // The new host keeps no session state, so the client's next call lands on a session
            // that has not logged in.
            m_host.Close();
            m_host = KNmPsadiServer.Program.Open(Direccion, Servicio);
        }

        [Fact]
        public void ProgramLogin_AcceptsUserAndPassword_RefusesEmptyPassword()
        {
            object data_out;
            string txtError;
            Assert.Equal(0, Ingresa("clave", out data_out, out txtError));
            Assert.Equal(new object[] { "usuario" }, (object[])data_out);

            Assert.Equal(1, Ingresa("", out data_out, out txtError));
            Assert.Equal("Usuario o clave vacíos", txtError);
        }

        [Fact]
        public void Generic_SendsArray_AndDBNullAsOneEmptyString()
        {
            Ingresa();
            object pDataOUT;
            Assert.Equal(2, m_knm.Generic(new object[] { "a", "b" }, out pDataOUT));
            Assert.Equal(new object[] { "a", "b" }, (object[])pDataOUT);

            // DBNull reaches the server as one empty string, so Generic answers 1, the length of
            // that array.
            Assert.Equal(1, m_knm.Generic(DBNull.Value, out pDataOUT));
            Assert.Equal(new object[] { "" }, (object[])pDataOUT);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsServerClock()
        {
            Ingresa();
            Assert.InRange(m_knm.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_AndAsignaEmpresa_ReachServer()
        {
            Ingresa();
            TextWriter consola = Console.Out;
            StringWriter salida = new StringWriter();
            Console.SetOut(salida);
            try
            {
                m_knm.ActualizarSalidas("NM001");
                m_knm.AsignaEmpresa(new object[] { "E01" });
            }
            finally
            {
                Console.SetOut(consola);
            }
            Assert.Contains("ActualizarSalidas(\"NM001\")", salida.ToString());
            Assert.Contains("AsignaEmpresa([\"E01\"])", salida.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsOnePathEachProgram()
        {
            Ingresa();
            object pDataOUT;
            m_knm.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "-x", "A", "u1", out pDataOUT);
            // Each path is built as type/code/program followed by a space and the params.
            Assert.Equal(new object[] { "A/u1/P1 -x", "A/u1/P2 -x" }, (object[])pDataOUT);
        }

        [Fact]
        public void GenerarRMT_SendsArray()
        {
            Ingresa();
            Assert.Equal(3, m_knm.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQL_ReturnsServerAnswer()
        {
            Ingresa();
            object pDataOUT;
            string pStError;
            Assert.Equal(1, m_knm.EjecutarSQL(new object[] { "select 1" }, out pDataOUT, out pStError));
            Assert.Equal(new object[] { "select 1" }, (object[])pDataOUT);
            Assert.Equal("", pStError);
        }

        [Fact]
        public void Procesar_ReturnsServerAnswer()
        {
            Ingresa();
            object pDataOut;
            string pStError;
            Assert.Equal(2, m_knm.Procesar(new object[] { "nomina", 12 }, out pDataOut, out pStError));
            Assert.Equal(new object[] { "nomina", 12 }, (object[])pDataOut);
        }

        [Fact]
        public void Progreso_ReturnsServerAnswer()
        {
            Ingresa();
            object pDataOut;
            string pStError;
            Assert.Equal(1, m_knm.Progreso(new object[] { "nomina" }, out pDataOut, out pStError));
            Assert.Equal(new object[] { "nomina" }, (object[])pDataOut);
        }

        [Fact]
        public void AS_GetRecords_AcceptsNullCommandTextAndSingleParam_ReturnsEmptyParams()
        {
            Ingresa();
            Midas.IAppServer proveedor = m_knm;
            int recsOut;
            object parametros = 5;
            object ownerData = "o";
            // A null CommandText adds nothing, giving "dsp: " + "" + " " + "[5]" = "dsp:  [5]"
            // with two spaces. The single value 5 reached the server as the array [5].
            object r = proveedor.AS_GetRecords("dsp", 10, out recsOut, 0, null, ref parametros, ref ownerData);
            Assert.Equal("dsp:  [5]", Encoding.UTF8.GetString((byte[])r));
            Assert.Equal(10, recsOut);
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_ApplyUpdates_NullAnswerBecomesDBNull()
        {
            Ingresa();
            Midas.IAppServer proveedor = m_knm;
            int errorCount;
            object ownerData = "o";
            Assert.Same(DBNull.Value, proveedor.AS_ApplyUpdates("dsp", new byte[] { 1 }, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
        }

        [Fact]
        public void MidasProviderCalls_ReachServer()
        {
            Ingresa();
            Midas.IAppServer proveedor = m_knm;
            object ownerData = "o";
            // The fresh host has seen only "dsp" by the time AS_GetProviderNames runs, because
            // AS_DataRequest added it first.
            Assert.Equal("dsp: [\"\"]", proveedor.AS_DataRequest("dsp", DBNull.Value));
            Assert.Equal("dsp", proveedor.AS_GetProviderNames());
            Assert.Equal("dsp: \"o\"", proveedor.AS_GetParams("dsp", ref ownerData));
            Assert.Equal("fila", proveedor.AS_RowRequest("dsp", "fila", 1, ref ownerData));
            object parametros = "";
            proveedor.AS_Execute("dsp", "update t", ref parametros, ref ownerData);
            Assert.Equal("dsp: update t", parametros);
        }

        [Fact]
        public void Dispose_ClosesChannel()
        {
            Ingresa();
            m_knm.Dispose();
            // The message names the local exception type rather than carrying server text.
            COMException e = Assert.Throws<COMException>(() => m_knm.GenerarRMT(new object[] { 1 }));
            Assert.Contains("ObjectDisposedException", e.Message);
        }

        [Fact]
        public void ServerFault_AndNonArray_BecomeCOMException()
        {
            object pDataOUT;
            COMException e = Assert.Throws<COMException>(() => m_knm.Generic(new object[] { "a" }, out pDataOUT));
            Assert.Equal("Generic: la sesión no ha ingresado con ProgramLogin", e.Message);

            Ingresa();
            // A string where an array is expected fails on the client, and the exception's type
            // name ends up in the message.
            e = Assert.Throws<COMException>(() => m_knm.GenerarRMT("no es arreglo"));
            Assert.Contains("InvalidCastException", e.Message);
        }

        [Fact]
        public void LostConnection_RetryingMemberLogsInAgain()
        {
            Ingresa();
            ReiniciaServidor();
            object pDataOUT;
            string pStError;
            Assert.Equal(1, m_knm.EjecutarSQL(new object[] { "select 1" }, out pDataOUT, out pStError));
        }

        [Fact]
        public void LostConnection_RefusedReLoginBecomesCOMException()
        {
            Ingresa();
            object data_out;
            string txtError;
            Ingresa("", out data_out, out txtError);
            ReiniciaServidor();
            object pDataOUT;
            string pStError;
            COMException e = Assert.Throws<COMException>(() => m_knm.EjecutarSQL(new object[] { "select 1" }, out pDataOUT, out pStError));
            Assert.Equal("Usuario o clave vacíos", e.Message);
        }

        [Fact]
        public void LostConnection_ProcesarReturnsZeroWithMessage()
        {
            Ingresa();
            ReiniciaServidor();
            object pDataOut;
            string pStError;
            // Unlike EjecutarSQL, Procesar does not throw when the connection is lost: it answers
            // 0, sets pDataOut to 0, and puts the reason in pStError.
            Assert.Equal(0, m_knm.Procesar(new object[] { "nomina" }, out pDataOut, out pStError));
            Assert.Equal(0, pDataOut);
            Assert.NotEmpty(pStError);
        }
    }
}
