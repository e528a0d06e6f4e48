/*
 * Extends the environment service provider contract with a listing of customer environments.
 */
using Client.Core;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public interface ICustomerEnvironmentsProvider :
    ICustomerEnvironmentServiceProvider
{
    IEnumerable<CustomerEnvironment> GetEnvironments();
}
