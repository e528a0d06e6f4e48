using Elberix.Connector.Shared.Misc.Model;

namespace Elberix.Connector.Service.Core.Areas.Miscellaneous.Model;

/// <summary>
/// A task configuration screen set up under UI:TaskConfigurations: for which Flow user and role
/// (empty: any), the file holding it and the editor that shows it.
/// </summary>
public class UITaskConfiguration
{
    public string FlowUser { get; set; }

    public string FlowRole { get; set; }

    public string FileName { get; set; }

    public bool IsCompressed { get; set; }

    public UIKind UIKind { get; set; }

    public UIEditor Editor { get; set; }

    public List<UIAdditionalFile> AdditionalFiles { get; set; }
}

public class UIEditor
{
    public string Name { get; set; }
    public string Version { get; set; }
    public string Assembly { get; set; }
    public string AssemblyVersion { get; set; }
    public Dictionary<string, string> Settings { get; set; }
}

public class UIAdditionalFile
{
    public string FileName { get; set; }
    public string Version { get; set; }
    public byte[] Binary { get; set; }
}

/// <summary>A task configuration screen read from its file.</summary>
public class UIImplementation
{
    public string FileName { get; set; }

    public bool IsCompressed { get; set; }

    public UIKind UIKind { get; set; }

    public UIEditor Editor { get; set; }

    public byte[] Binary { get; set; }

    public List<UIAdditionalFile> AdditionalFiles { get; set; }
}
