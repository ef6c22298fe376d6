/*
 * Defines a communication exception that carries a fault message string, set once in its
 * constructor and exposed read-only.
 */
using System.ServiceModel;

namespace Microsoft.Tools.ServiceModel
{
    public class CFFaultException : CommunicationException
    {
        private string _faultMessage;

        public CFFaultException(string faultMessage)
        {
            _faultMessage = faultMessage;
        }

        public string FaultMessage
        {
            get
            {
                return _faultMessage;
            }
        }

    }

}
