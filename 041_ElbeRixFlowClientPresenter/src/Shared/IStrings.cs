/*
 * Creates a strings implementation by reflection, passing Translations to a public constructor of
 * the given type and casting the result to the requested interface.
 */
using System.Diagnostics.CodeAnalysis;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client.Presenter.Shared;

public interface IStrings
{
    public static T Create<T>(
        [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors)] Type impl,
        Translations translations) where T : IStrings =>
        (T)(Activator.CreateInstance(impl, translations) ??
            throw new ProgrammerSanityException($"Missing correct type of constructor for type: {typeof(T)}"));
}
