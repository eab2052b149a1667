// Client of the update web service (SOAP 1.1 over HTTP, document/literal), in the form a web reference generates.
namespace RENMENO.EvbeZa.Update.Portal {
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [WebServiceBinding(Name = "BasicHttpBinding_IUpdateWebService", Namespace = "http://tempuri.org/")]
    public partial class UpdateWebServiceWCF : SoapHttpClientProtocol {

        /// <summary>
        /// The endpoint URL comes from the application settings; setting Url afterwards sends the
        /// calls elsewhere.
        /// </summary>
        public UpdateWebServiceWCF() {
            this.Url = global::RENMENO.EvbeZa.Update.Properties.Settings.Default.SDesign_Update_Portal_UpdateWebServiceWCF;
        }

        /// <summary>
        /// The attribute sets the SOAPAction and wraps the parameters in an element named after the
        /// method, in the tempuri namespace, without SOAP encoding.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IUpdateWebService/Notify", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void Notify(string susyId, string version, string deviceId, string[] info) {
            // Invoke serializes the array in order, so its order must match the parameter list.
            this.Invoke("Notify", new object[] { susyId, version, deviceId, info });
        }

        [SoapDocumentMethod("http://tempuri.org/IUpdateWebService/GetProductGroups", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ProductGroupInfo[] GetProductGroups() {
            object[] results = this.Invoke("GetProductGroups", new object[0]);
            // Invoke returns the method's return value as the first element of its array.
            return ((ProductGroupInfo[])(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/IUpdateWebService/GetAvailableUpdate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public UpdateResult GetAvailableUpdate(string susyId, string version, string deviceId, string language, string info) {
            // The order here is susyId, version, deviceId.
            object[] results = this.Invoke("GetAvailableUpdate", new object[] { susyId, version, deviceId, language, info });
            return ((UpdateResult)(results[0]));
        }

        /// <summary>
        /// The offsetSpecified and countSpecified flags are kept out of the XML. They follow the
        /// XmlSerializer pattern: when false, offset or count is left out of the request.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IUpdateWebService/GetUpdate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataResult GetUpdate(string susyId, string deviceId, string version, int offset, [XmlIgnore] bool offsetSpecified, int count, [XmlIgnore] bool countSpecified) {
            // Here deviceId comes before version, the opposite of GetAvailableUpdate.
            object[] results = this.Invoke("GetUpdate", new object[] { susyId, deviceId, version, offset, offsetSpecified, count, countSpecified });
            return ((DataResult)(results[0]));
        }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class ProductGroupInfo {
        public System.Guid oid { get; set; }
        public string name { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public enum ResultTypes {
        Success,
        NoUpdate,
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class UpdateResult {
        public ResultTypes ResultType { get; set; }
        public UpdateInfo Update { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class UpdateInfo {
        public string Version { get; set; }
        public string Filename { get; set; }
        public long Filesize { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class DataResult {
        /// <summary>
        /// The bytes travel as base64 text in the XML and arrive decoded as a byte array.
        /// </summary>
        [XmlElement(DataType = "base64Binary")]
        public byte[] Data { get; set; }
    }
}
