// Does the Delphi caller's part: creates KNmPsadi (with new, as there is no COM here), connects and
// logs in, calls each member once through the interfaces the caller sees and prints what comes back.
using System;
using System.Text;
using KNmPsadiBD;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Returns 2 when the arguments are wrong and 0 otherwise. Llama catches each member's
        /// failure, so a failing call prints an error line and the run goes on to the next member.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: mono Example.exe <host:port> <user> <password>");
                return 2;
            }
            // Leaving the using block disposes knm, so the line printed after it comes only once
            // every member has been called.
            using (KNmPsadi knm = new KNmPsadi())
            {
                // The same object is used through two interfaces: the caller's own members, and
                // the Midas data-provider members that a Delphi client dataset would call.
                IKNmPsadi cliente = knm;
                Midas.IAppServer proveedor = knm;
                Llama("Set_Appserver", () => { cliente.Set_Appserver(args[0], "KNmPsadiWCF"); return ""; });
                Llama("ProgramLogin", () => Resultado(cliente.ProgramLogin, new object[] { args[1], args[2] }));
                Llama("Generic", () =>
                {
                    object datos;
                    int r = cliente.Generic(new object[] { "consulta", 7 }, out datos);
                    return r + " " + Texto(datos);
                });
                // The "s" format gives a sortable stamp such as 2026-12-01T08:30:00.
                Llama("BuscarFechaServidor", () => cliente.BuscarFechaServidor().ToString("s"));
                Llama("ActualizarSalidas", () => { cliente.ActualizarSalidas("NM001"); return ""; });
                Llama("BuscarPathProgramaArreglo", () =>
                {
                    object datos;
                    cliente.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "-p", "A", "u01", out datos);
                    return Texto(datos);
                });
                Llama("GenerarRMT", () => cliente.GenerarRMT(new object[] { "2026", 12 }).ToString());
                Llama("AsignaEmpresa", () => { cliente.AsignaEmpresa(new object[] { 1, "Empresa 1" }); return ""; });
                Llama("EjecutarSQL", () => Resultado(cliente.EjecutarSQL, new object[] { "select 1" }));
                Llama("Procesar", () => Resultado(cliente.Procesar, new object[] { "nomina", 2026, 12 }));
                Llama("Progreso", () => Resultado(cliente.Progreso, new object[] { "nomina" }));
                Llama("AS_GetRecords", () =>
                {
                    int recs;
                    // Params is declared as object, so a single value is passed by ref. The member
                    // can replace it, and the call prints only r and recs.
                    object parametros = "5";
                    object owner = "dueño";
                    object r = proveedor.AS_GetRecords("dspEmpleados", -1, out recs, 0, "select * from empleados", ref parametros, ref owner);
                    return Texto(r) + " " + recs;
                });
                Llama("AS_ApplyUpdates", () =>
                {
                    int errores;
                    object owner = "dueño";
                    object r = proveedor.AS_ApplyUpdates("dspEmpleados", Encoding.UTF8.GetBytes("delta"), 0, out errores, ref owner);
                    return Texto(r) + " " + errores;
                });
                Llama("AS_DataRequest", () => Texto(proveedor.AS_DataRequest("dspEmpleados", new object[] { "filtro", 3 })));
                Llama("AS_GetProviderNames", () => Texto(proveedor.AS_GetProviderNames()));
                Llama("AS_GetParams", () =>
                {
                    object owner = "dueño";
                    return Texto(proveedor.AS_GetParams("dspEmpleados", ref owner));
                });
                Llama("AS_RowRequest", () =>
                {
                    object owner = "dueño";
                    return Texto(proveedor.AS_RowRequest("dspEmpleados", "fila 1", 1, ref owner));
                });
                Llama("AS_Execute", () =>
                {
                    object parametros = "";
                    object owner = "dueño";
                    proveedor.AS_Execute("dspEmpleados", "update empleados set activo = 1", ref parametros, ref owner);
                    return Texto(parametros);
                });
            }
            Console.WriteLine("Dispose: done");
            return 0;
        }

        /// <summary>
        /// Prints what a member answered, or the error text the COM caller would see.
        /// </summary>
        private static void Llama(string p_miembro, Func<string> p_llamada)
        {
            // Catching every exception keeps one failing member from stopping the rest. The tests
            // show that failures reach the caller as a COMException carrying the server's text.
            try
            {
                Console.WriteLine(p_miembro + ": " + p_llamada());
            }
            catch (Exception p_e)
            {
                Console.WriteLine(p_miembro + ": error: " + p_e.Message);
            }
        }

        /// <summary>
        /// The shape that ProgramLogin, EjecutarSQL, Procesar and Progreso share.
        /// </summary>
        private delegate int Llamada(object pDataIn, out object pDataOut, out string pStError);

        /// <summary>
        /// Calls such a member with p_datos; returns its result, what came back and the error text.
        /// </summary>
        private static string Resultado(Llamada p_llamada, object[] p_datos)
        {
            object datos;
            string error;
            // The call fills datos and error through out, so this works only for members with the
            // Llamada shape.
            int r = p_llamada(p_datos, out datos, out error);
            return r + " " + Texto(datos) + " " + error;
        }

        /// <summary>
        /// Object arrays are joined with each element's ToString, so a nested array shows its type
        /// name. Byte arrays are read as UTF-8. A null value gives "" through Convert.ToString.
        /// </summary>
        private static string Texto(object p_valor)
        {
            object[] arr = p_valor as object[];
            if (arr != null)
            {
                return "[" + string.Join(", ", arr) + "]";
            }
            byte[] bytes = p_valor as byte[];
            return bytes != null ? Encoding.UTF8.GetString(bytes) : p_valor is DBNull ? "DBNull" : Convert.ToString(p_valor);
        }
    }
}
