/*
 * Client proxy for a SOAP 1.1 file-exchange service. CommunicationService sends a file with the
 * user's credentials through SoapHttpClientProtocol.Invoke and reads back one string. The
 * CompletedEventArgs classes hold the results array of an asynchronous call, and each one's getter
 * checks the call's outcome before it returns the first element.
 */
namespace ECG.WebReference {
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// Прокси веб-службы обмена файлами (SOAP 1.1); адрес берётся из настройки
    /// ECG_WebReference_CommunicationService (файл конфигурации программы).
    /// </summary>
    [WebServiceBinding(Name = "CommunicationServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class CommunicationService : SoapHttpClientProtocol {

        /// <summary>
        /// The endpoint is read from the application settings when the proxy is built; setting Url
        /// afterwards redirects the later calls.
        /// </summary>
        public CommunicationService() {
            this.Url = global::ECG.Properties.Settings.Default.ECG_WebReference_CommunicationService;
        }

        /// <summary>
        /// Передать файл на сервер; response пуст при успехе, иначе содержит текст ошибки.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/SetFile", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetFile(string userID, string passw, string fileName, [XmlElement(DataType = "base64Binary")] byte[] data, int size, out string response) {
            // Invoke serializes the five values in this order into the wrapped SetFile request, so
            // the order must match the service's parameters; data goes as base64 and size is sent
            // as given.
            object[] results = this.Invoke("SetFile", new object[] { userID, passw, fileName, data, size });
            // The only out value comes back in the first slot of the results array.
            response = ((string)(results[0]));
        }
    }

    public partial class AboutCompletedEventArgs : AsyncCompletedEventArgs {
        /// <summary>
        /// Values returned by the asynchronous call; Result reads only the first.
        /// </summary>
        private object[] results;

        /// <summary>
        /// An internal constructor, so only code in this assembly creates these arguments.
        /// </summary>
        internal AboutCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public object Result {
            get {
                // RaiseExceptionIfNecessary throws InvalidOperationException if the call was
                // cancelled, or TargetInvocationException wrapping the error if it failed, so
                // results[0] is read only after a successful call.
                this.RaiseExceptionIfNecessary();
                return this.results[0];
            }
        }
    }

    public partial class CheckInboxCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal CheckInboxCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public object Result {
            get {
                // Same guard as AboutCompletedEventArgs.Result: cancellation or an error throws
                // before results[0] is touched.
                this.RaiseExceptionIfNecessary();
                return this.results[0];
            }
        }
    }

    public partial class GetFileCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal GetFileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public object Result {
            get {
                // Same guard: cancellation or an error throws first.
                this.RaiseExceptionIfNecessary();
                return this.results[0];
            }
        }
    }

    public partial class NameCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal NameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public object Result {
            get {
                // Same guard: cancellation or an error throws first.
                this.RaiseExceptionIfNecessary();
                return this.results[0];
            }
        }
    }

    public partial class SetFileCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal SetFileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Unlike the other classes, this property is typed and casts the first result to string,
        /// which matches SetFile's out response.
        /// </summary>
        public string response {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class SetFileStatusCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal SetFileStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public object Result {
            get {
                // Same guard as the other Result getters.
                this.RaiseExceptionIfNecessary();
                return this.results[0];
            }
        }
    }
}
