/*
 * Each call builds and opens a fresh channel factory and channel from the stored binding and the
 * shared parameter collection. It sends one request and then aborts both, so nothing stays open
 * between calls. The two static helpers handle security settings: one tells whether a binding
 * carries message security, and the other adds body protection to a part specification for one
 * action or for all.
 */
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Xml;
using System.Xml.Serialization;

namespace Microsoft.Tools.ServiceModel
{
    /// <summary>
    /// Base of the generated service clients: each Invoke sends one SOAP request over the binding,
    /// the body written and the answer read with the XmlSerializer shapes of the request and
    /// response classes. A SOAP fault comes back as CFFaultException.
    /// </summary>
    public class CFClientBase<TChannel> where TChannel : class
    {
        private Binding mBinding;
        private EndpointAddress mRemoteAddress;
        /// <summary>
        /// Subclasses add binding parameters here before calling Invoke, because every Invoke
        /// builds its factory with them.
        /// </summary>
        private BindingParameterCollection mParameters = new BindingParameterCollection();

        public CFClientBase(Binding aBinding, EndpointAddress aRemoteAddress)
        {
            mBinding = aBinding;
            mRemoteAddress = aRemoteAddress;
        }

        protected BindingParameterCollection Parameters
        {
            get { return mParameters; }
        }

        protected TResponse Invoke<TRequest, TResponse>(CFInvokeInfo aInfo, TRequest aRequest)
        {
            MemoryStream lBody = new MemoryStream();
            new XmlSerializer(typeof(TRequest)).Serialize(lBody, aRequest);
            // Rewinds the buffer so the reader starts at the serialized body rather than at its
            // end.
            lBody.Position = 0;
            Message lRequest = Message.CreateMessage(mBinding.MessageVersion, aInfo.Action, XmlReader.Create(lBody));

            IChannelFactory<IRequestChannel> lFactory = mBinding.BuildChannelFactory<IRequestChannel>(mParameters);
            lFactory.Open();
            IRequestChannel lChannel = lFactory.CreateChannel(mRemoteAddress);
            try
            {
                lChannel.Open();
                Message lReply = lChannel.Request(lRequest);
                if (lReply.IsFault)
                {
                    // int.MaxValue lets the fault be read whatever its size.
                    MessageFault lFault = MessageFault.CreateFault(lReply, int.MaxValue);
                    throw new CFFaultException(lFault.Reason.GetMatchingTranslation().Text);
                }
                return (TResponse)new XmlSerializer(typeof(TResponse)).Deserialize(lReply.GetReaderAtBodyContents());
            }
            finally
            {
                // Abort runs on success and failure alike, dropping channel and factory without a
                // close handshake.
                lChannel.Abort();
                lFactory.Abort();
            }
        }

        public static bool IsSecureMessageBinding(Binding aBinding)
        {
            return aBinding.CreateBindingElements().Find<SecurityBindingElement>() != null;
        }

        public static void ApplyProtection(string aAction, ScopedMessagePartSpecification aParts, bool aProtect)
        {
            MessagePartSpecification lBody = new MessagePartSpecification(aProtect);
            // The action "*" applies the body part to every action; any other string scopes it to
            // that action alone.
            if (aAction == "*")
                aParts.AddParts(lBody);
            else
                aParts.AddParts(lBody, aAction);
        }
    }
}
