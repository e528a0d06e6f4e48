namespace Client.Core;

/// <summary>The cloud installation a client signs in to.</summary>
public enum Installation { Dev, Qa, Stage, Live }
