/*
 * Declares the WCF service contract from which the COM wrapper's channel is built, with one
 * operation per forwarded method, each bound to a fixed SOAP action and reply action.
 * SessionMode.Required makes the channel sessionful, so each replacement channel starts a new
 * session, and the wrapper repeats the login on it. ServiceKnownType(object[]) lets object-typed
 * parameters and results carry object arrays through the serializer.
 */
namespace KNmPsadiBD.ServiceReference {
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmPsadiWCF", SessionMode=global::System.ServiceModel.SessionMode.Required)]
    public interface IKNmPsadiWCF {
        
        /// <summary>
        /// Delta and OwnerData are typed object, so object[] must be declared as a known type
        /// before an array can travel through them. OwnerData also comes back by reference.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPsadiWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmPsadiWCF/AS_ApplyUpdatesResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        /// <summary>
        /// Params is typed object[] here, unlike the object on the COM side, which is why the
        /// wrapper wraps scalar values into a one-element array before calling.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPsadiWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmPsadiWCF/AS_GetRecordsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        /// <summary>
        /// Data is an object[], so the wrapper replaces DBNull with a one-element array holding an
        /// empty string before calling.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPsadiWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmPsadiWCF/AS_DataRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPsadiWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmPsadiWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPsadiWCF/AS_GetParams", ReplyAction="http://kactus/IKNmPsadiWCF/AS_GetParamsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPsadiWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmPsadiWCF/AS_RowRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPsadiWCF/AS_Execute", ReplyAction="http://kactus/IKNmPsadiWCF/AS_ExecuteResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        /// <summary>
        /// Returns an int status, with the output array and error text as out parameters. The
        /// wrapper treats 1 as a failed login when it replays this call.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPsadiWCF/ProgramLogin", ReplyAction="http://kactus/IKNmPsadiWCF/ProgramLoginResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPsadiWCF/Generic", ReplyAction="http://kactus/IKNmPsadiWCF/GenericResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        /// <summary>
        /// Takes no arguments and returns a plain DateTime, which the serializer handles without a
        /// known-type declaration.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPsadiWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmPsadiWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPsadiWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmPsadiWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        /// <summary>
        /// Three strings travel alongside the input array, and the only result is the out array.
        /// The operation returns void.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPsadiWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmPsadiWCF/BuscarPathProgramaArregloResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPsadiWCF/GenerarRMT", ReplyAction="http://kactus/IKNmPsadiWCF/GenerarRMTResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPsadiWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmPsadiWCF/AsignaEmpresaResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        /// <summary>
        /// EjecutarSQL, Procesar and Progreso share one shape: object[] in, then object[] and error
        /// text out, plus an int result. The wrapper turns each input into an array with a cast.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmPsadiWCF/EjecutarSQL", ReplyAction = "http://kactus/IKNmPsadiWCF/EjecutarSQLResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPsadiWCF/Procesar", ReplyAction="http://kactus/IKNmPsadiWCF/ProcesarResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPsadiWCF/Progreso", ReplyAction="http://kactus/IKNmPsadiWCF/ProgresoResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}
