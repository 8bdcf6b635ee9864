using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace es2.caltano.Web_Service_WF
{
[Serializable]
[GeneratedCode("svcutil", "4.6.1055.0")]
[XmlType(Namespace = "http://tempuri.org/")]
public enum enDurationTypes
{
    WORKING_TIME,

    CALENDAR_TIME,
}


[Serializable]
[GeneratedCode("svcutil", "4.6.1055.0")]
[XmlType(Namespace = "http://tempuri.org/")]
public enum enDurationUnits
{
    MINUTE,

    HOUR,

    DAY,

    WEEK,

    MONTH,

    YEAR
}

[Serializable]
[GeneratedCode("svcutil", "4.6.1055.0")]
[XmlType(Namespace = "http://tempuri.org/")]
public enum enTaskPriority
{
    LOW = 0,

    NORMAL = 1,

    HIGH = 2,
}

[Serializable]
[GeneratedCode("svcutil", "4.6.1055.0")]
[XmlType(Namespace = "http://tempuri.org/")]
public enum enTaskTypeForWF
{
    TASK = 0,

    INFO = 1
}


[Serializable]
[GeneratedCode("svcutil", "4.6.1055.0")]
[XmlType(Namespace = "http://tempuri.org/")]
public enum enmLanguages
{
    Turkce = 0,

    Ingilizce = 1,
}
}
