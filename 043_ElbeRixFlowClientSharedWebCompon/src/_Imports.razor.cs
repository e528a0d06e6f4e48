/*
 * Declares an empty component class in this namespace that adds no behaviour of its own.
 */
using Microsoft.AspNetCore.Components;

namespace ElbeRix.Flow.Client.SharedWebComponents;

public class _Imports : ComponentBase;
