// Stands in for the inspector attributes (InspectorLabel, InspectorComment, InspectorRemark, InspectorInfo)
// and the StateMap type of the editor tools the project used; metadata only.
using System;

public sealed class InspectorLabelAttribute : Attribute { public InspectorLabelAttribute(string text) { } }

public sealed class InspectorCommentAttribute : Attribute { public InspectorCommentAttribute(string text) { } }

public sealed class InspectorRemarkAttribute : Attribute { public InspectorRemarkAttribute(string text) { } }

public sealed class InspectorInfoAttribute : Attribute { }

public class StateMap { }
