using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace es2.caltano.Web_Service_WF
{
[Serializable]
[GeneratedCode("svcutil", "4.6.1055.0")]
[XmlType(Namespace = "http://tempuri.org/")]
public enum enumDistributionPlanType
{
    INTERNAL,
    EXTERNAL,
    BOTH,
    OTHER_INTERNAL,
}

[Serializable]
[GeneratedCode("svcutil", "4.6.1055.0")]
[XmlType(Namespace = "http://tempuri.org/")]
public enum enumDistributionReasonType
{
    GEREGINE,
    BILGISINE,
    GEREGINE_ZIMMET,
    KOORDINESINE,
    GORUSUNE,
    CEVABINA,
    MATCH_INCOMING_DISPATCH_REASON_BILGISINE_IF_NOT_FOUND,
    MATCH_INCOMING_DISPATCH_REASON_GEREGINE_IF_NOT_FOUND
}

[Serializable]
[GeneratedCode("svcutil", "4.6.1055.0")]
[XmlType(Namespace = "http://tempuri.org/")]
public enum enumIntegrationXMLRequestTypes
{
    CREATE,
    UPDATE,
    DELETE
}
}
