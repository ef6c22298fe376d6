namespace TelteLor
{
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;

    [GeneratedCode("System.ServiceModel", "3.0.0.0"), ServiceContract(Namespace="http://www.scandit.com/", ConfigurationName="WebLicense.WebLicenseSoap")]
    public interface WebLicenseSoap
    {
        [OperationContract(Action="http://www.scandit.com//ActivateCheck", ReplyAction="*"), XmlSerializerFormat(Style=OperationFormatStyle.Document, Use=OperationFormatUse.Literal, SupportFaults=true)]
        string ActivateCheck(string aRegistrationCode, string aSerialNumber);
        [OperationContract(Action="http://www.scandit.com//Activate", ReplyAction="*"), XmlSerializerFormat(Style=OperationFormatStyle.Document, Use=OperationFormatUse.Literal, SupportFaults=true)]
        string Activate(string aRegistrationCode, string aSerialNumber, string aRegistrationInfo);
        [OperationContract(Action="http://www.scandit.com//HelloWorld", ReplyAction="*"), XmlSerializerFormat(Style=OperationFormatStyle.Document, Use=OperationFormatUse.Literal, SupportFaults=true)]
        string HelloWorld();
    }
}
