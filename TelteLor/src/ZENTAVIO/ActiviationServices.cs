namespace ZENTAVIO
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;
    using Microsoft.Tools;
    using Microsoft.Tools.ServiceModel;
    using TelteLor;
    
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="HelloWorld", Namespace="http://tempuri.org/")]
    public class HelloWorldRequest
    {
        
        public HelloWorldRequest()
        {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="HelloWorldResponse", Namespace="http://tempuri.org/")]
    public class HelloWorldResponse
    {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string HelloWorldResult;
        
        public HelloWorldResponse()
        {
        }
        
        public HelloWorldResponse(string HelloWorldResult)
        {
            this.HelloWorldResult = HelloWorldResult;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="ActivateCheck", Namespace="http://tempuri.org/")]
    public class ActivateCheckRequest
    {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string aRegistrationCode;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string aSerialNumber;
        
        public ActivateCheckRequest()
        {
        }
        
        public ActivateCheckRequest(string aRegistrationCode, string aSerialNumber)
        {
            this.aRegistrationCode = aRegistrationCode;
            this.aSerialNumber = aSerialNumber;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="ActivateCheckResponse", Namespace="http://tempuri.org/")]
    public class ActivateCheckResponse
    {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string ActivateCheckResult;
        
        public ActivateCheckResponse()
        {
        }
        
        public ActivateCheckResponse(string ActivateCheckResult)
        {
            this.ActivateCheckResult = ActivateCheckResult;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="Activate", Namespace="http://tempuri.org/")]
    public class ActivateRequest
    {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string aRegistrationCode;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string aSerialNumber;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string aRegistrationInfo;
        
        public ActivateRequest()
        {
        }
        
        public ActivateRequest(string aRegistrationCode, string aSerialNumber, string aRegistrationInfo)
        {
            this.aRegistrationCode = aRegistrationCode;
            this.aSerialNumber = aSerialNumber;
            this.aRegistrationInfo = aRegistrationInfo;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="ActivateResponse", Namespace="http://tempuri.org/")]
    public class ActivateResponse
    {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string ActivateResult;
        
        public ActivateResponse()
        {
        }
        
        public ActivateResponse(string ActivateResult)
        {
            this.ActivateResult = ActivateResult;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class WebLicenseSoapClient : Microsoft.Tools.ServiceModel.CFClientBase<WebLicenseSoap>, WebLicenseSoap
    {
        
        public static System.ServiceModel.EndpointAddress EndpointAddress = new System.ServiceModel.EndpointAddress("http://localhost/LicensingWeb/WebLicense.asmx");
        
        public WebLicenseSoapClient() : 
                this(WebLicenseSoapClient.CreateDefaultBinding(), WebLicenseSoapClient.EndpointAddress)
        {
        }
        
        public WebLicenseSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
            this.addProtectionRequirements(binding);
        }
        
        HelloWorldResponse HelloWorld(HelloWorldRequest request) 
        {
            CFInvokeInfo info = new CFInvokeInfo();
            info.Action = "http://tempuri.org/HelloWorld";
            info.RequestIsWrapped = true;
            info.ReplyAction = "*";
            info.ResponseIsWrapped = true;
            HelloWorldResponse inValue = Invoke<HelloWorldRequest, HelloWorldResponse>(info, request);
            return inValue;
        }
        
        public string HelloWorld()
        {
            HelloWorldRequest inValue = new HelloWorldRequest();
            HelloWorldResponse retVal = HelloWorld(inValue);
            return retVal.HelloWorldResult;
        }
        
        ActivateCheckResponse ActivateCheck(ActivateCheckRequest request) 
        {
            CFInvokeInfo info = new CFInvokeInfo();
            info.Action = "http://tempuri.org/ActivateCheck";
            info.RequestIsWrapped = true;
            info.ReplyAction = "*";
            info.ResponseIsWrapped = true;
            ActivateCheckResponse inValue = Invoke<ActivateCheckRequest, ActivateCheckResponse>(info, request);
            return inValue;
        }
        
        public string ActivateCheck(string aRegistrationCode, string aSerialNumber)
        {
            ActivateCheckRequest inValue = new ActivateCheckRequest(aRegistrationCode, aSerialNumber);
            ActivateCheckResponse retVal = ActivateCheck(inValue);
            return retVal.ActivateCheckResult;
        }
        
        ActivateResponse Activate(ActivateRequest request) 
        {
            CFInvokeInfo info = new CFInvokeInfo();
            info.Action = "http://tempuri.org/Activate";
            info.RequestIsWrapped = true;
            info.ReplyAction = "*";
            info.ResponseIsWrapped = true;
            ActivateResponse inValue = Invoke<ActivateRequest, ActivateResponse>(info, request);
            return inValue;
        }
        
        public string Activate(string aRegistrationCode, string aSerialNumber, string aRegistrationInfo)
        {
            ActivateRequest inValue = new ActivateRequest(aRegistrationCode, aSerialNumber, aRegistrationInfo);
            ActivateResponse retVal = Activate(inValue);
            return retVal.ActivateResult;
        }
        
        public static System.ServiceModel.Channels.Binding CreateDefaultBinding()
        {
            System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
            result.Elements.Add(new System.ServiceModel.Channels.TextMessageEncodingBindingElement(System.ServiceModel.Channels.MessageVersion.Soap11, System.Text.Encoding.UTF8));
            result.Elements.Add(new System.ServiceModel.Channels.HttpTransportBindingElement());
            return result;
        }
        
        private void addProtectionRequirements(System.ServiceModel.Channels.Binding binding)
        {
            if ((CFClientBase<WebLicenseSoap>.IsSecureMessageBinding(binding) == false))
            {
                return;
            }
            System.ServiceModel.Security.ChannelProtectionRequirements requirements = new System.ServiceModel.Security.ChannelProtectionRequirements();
            CFClientBase<WebLicenseSoap>.ApplyProtection("http://tempuri.org/HelloWorld", requirements.IncomingSignatureParts, true);
            CFClientBase<WebLicenseSoap>.ApplyProtection("http://tempuri.org/HelloWorld", requirements.IncomingEncryptionParts, true);
            CFClientBase<WebLicenseSoap>.ApplyProtection("http://tempuri.org/ActivateCheck", requirements.IncomingSignatureParts, true);
            CFClientBase<WebLicenseSoap>.ApplyProtection("http://tempuri.org/ActivateCheck", requirements.IncomingEncryptionParts, true);
            CFClientBase<WebLicenseSoap>.ApplyProtection("http://tempuri.org/Activate", requirements.IncomingSignatureParts, true);
            CFClientBase<WebLicenseSoap>.ApplyProtection("http://tempuri.org/Activate", requirements.IncomingEncryptionParts, true);
            if ((binding.MessageVersion.Addressing == System.ServiceModel.Channels.AddressingVersion.None))
            {
                CFClientBase<WebLicenseSoap>.ApplyProtection("*", requirements.OutgoingSignatureParts, true);
                CFClientBase<WebLicenseSoap>.ApplyProtection("*", requirements.OutgoingEncryptionParts, true);
            }
            else
            {
                CFClientBase<WebLicenseSoap>.ApplyProtection("*", requirements.OutgoingSignatureParts, true);
                CFClientBase<WebLicenseSoap>.ApplyProtection("*", requirements.OutgoingEncryptionParts, true);
            }
            this.Parameters.Add(requirements);
        }
    }
}
