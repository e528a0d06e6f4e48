/*
 * Runs poll workers for each HTTP endpoint of the kind given by EndpointKind, rather than one
 * shared pool. ExecuteAsync loads the partners' matching endpoints before the base loop runs.
 * Partner and poll events, handled on background threads, then add or remove endpoints and stop,
 * dispose or start that partner's workers. Scaling, minimums and the crash guard are all applied
 * per endpoint, and Dispose removes the four event subscriptions made in the constructor.
 */
using System;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Events;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.Model;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.EventAggregator;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Runtime.Services;

public abstract class HttpWorkerManagerServiceBase : WorkerManagerServiceBase, IRequestConsumerWorkerManager
{
    protected readonly IEventAggregator eventAggregator;
    private readonly IPartnerManagementQueueService partnerQueueService;
    protected readonly IKnownTypeRepository KnownTypeRepository;
    protected readonly IRequestContextFactory RequestContextFactory;

    /// <summary>
    /// Replaced as a whole in ExecuteAsync and edited in place by the event handlers and
    /// StartWorker.
    /// </summary>
    protected List<HttpEndpoint> Endpoints = [];

    #region Worker Management

    protected HttpWorkerManagerServiceBase(
        IEventAggregator eventAggregator,
        IPartnerManagementQueueService partnerQueueService,
        ILogger logger,
        IScalingSettingsRepository scalingSettingsRepository,
        IKnownTypeRepository knownTypeRepository,
        IEnvironmentService environmentService,
        IRequestContextFactory requestContextFactory) : base(logger, eventAggregator, scalingSettingsRepository, environmentService)
    {
        this.eventAggregator = eventAggregator;
        this.partnerQueueService = partnerQueueService;
        KnownTypeRepository = knownTypeRepository;
        this.RequestContextFactory = requestContextFactory;
        // PartnerDeletedEvent shares the PollUnregistered handler below, so a deleted partner is
        // removed in the same way as an unregistered poll.
        eventAggregator.GetEvent<HttpPollRegisteredEvent>().Subscribe(PollRegistered, ThreadOption.BackgroundThread);
        eventAggregator.GetEvent<HttpPollUnregisteredEvent>().Subscribe(PollUnregistered, ThreadOption.BackgroundThread);
        eventAggregator.GetEvent<PartnerDeletedEvent>().Subscribe(PollUnregistered, ThreadOption.BackgroundThread);
        eventAggregator.GetEvent<PartnerUpdatedEvent>().Subscribe(PartnerUpdated, ThreadOption.BackgroundThread);
    }

    /// <summary>
    /// Rebuilds the partner's endpoints from scratch: it drops every endpoint of this partner,
    /// stops and disposes its workers, re-adds only the endpoints of this kind, and then restarts
    /// up to the minimum.
    /// </summary>
    private void PartnerUpdated(IPartner partner)
    {
        Endpoints.RemoveAll(p => Equals(p.Partner, partner));
        StopWorkers(partner);

        if (partner.HttpPoll != null)
        {
            foreach (var pollEndpoint in partner.HttpPoll.Endpoints.Where(ep => ep.EndpointKind == EndpointKind))
            {
                Endpoints.Add(pollEndpoint);
            }
        }

        StartMinimumWorkers();
    }

    /// <summary>
    /// Endpoints are matched by Id, not by reference. A partner without HttpPoll leaves both
    /// endpoints and workers untouched.
    /// </summary>
    private void PollUnregistered(IPartner partner)
    {
        if (partner.HttpPoll != null)
        {
            foreach (var pollEndpoint in partner.HttpPoll.Endpoints.Where(p => p.EndpointKind == EndpointKind))
            {
                var removable = Endpoints.FirstOrDefault(ep => ep.Id == pollEndpoint.Id);
                if (removable != null)
                {
                    Endpoints.Remove(removable);
                }
            }

            StopWorkers(partner);
        }
    }

    /// <summary>
    /// Uses only the first endpoint of the matching kind; if there is none, the registration is
    /// ignored.
    /// </summary>
    private void PollRegistered(PollRegistration registration)
    {
        var endpoint =
            registration.Partner.HttpPoll.Endpoints.FirstOrDefault(ep => ep.EndpointKind == EndpointKind);

        if (endpoint == null)
        {
            return;
        }

        StopObsoleteWorkers(registration.Partner, endpoint);
        EnsureNotIdle(endpoint);
    }

    public void StopObsoleteWorkers(IPartner serverEndpoint, HttpEndpoint endpoint)
    {
        // Union drops duplicates across the running and stopped lists. ToList takes a snapshot, so
        // removing items inside the loop does not change the sequence being enumerated. These
        // workers are stopped but, unlike in StopWorkers, not disposed.
        foreach (var worker in Workers.Union(StoppedWorkers).Where(w =>
                     w.Endpoint != null && Equals(w.Endpoint.Partner, serverEndpoint) &&
                     w.Endpoint.Url != endpoint.Url).ToList())
        {
            StoppedWorkers.Remove(worker);
            Workers.Remove(worker);
            worker.Stop();
            OnRunningWorkersChanged();
        }
    }

    public void StopWorkers(IPartner serverEndpoint)
    {
        // Catches every worker of the partner, whether running or stopped, so none can be reused
        // later; each one is also disposed.
        var workers = Workers.Union(StoppedWorkers).Where(w =>
            w.Endpoint != null && Equals(w.Endpoint.Partner, serverEndpoint)).ToList();

        foreach (var worker in workers)
        {
            StoppedWorkers.Remove(worker);
            Workers.Remove(worker);
            worker.Stop();
            worker.Dispose();
            OnRunningWorkersChanged();
        }
    }

    public void EnsureNotIdle(HttpEndpoint endpoint)
    {
        // An endpoint counts as served only by a worker that has a start time and whose endpoint
        // has the same URL.
        var needsWorker = !Workers.Any(w => w.Started.HasValue && w.Endpoint?.Url == endpoint.Url);

        if (needsWorker)
        {
            StartWorker(endpoint);
        }
    }

    public int NumberOfPartners => Endpoints.Count;

    #endregion Partner Management

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        var partners = await partnerQueueService.ListPartners(stoppingToken);

        // Takes only the first HttpPoll integration of each partner, keeping its endpoints of this
        // kind; partners without HttpPoll add nothing.
        Endpoints = partners
            .Where(s => s.IntegrationTypes.OfType<HttpPoll>().Any())
            .SelectMany(s => s.IntegrationTypes.OfType<HttpPoll>().First().Endpoints.Where(ep =>
                ep.EndpointKind == EndpointKind)).ToList();

        await base.ExecuteAsync(stoppingToken);
    }

    protected abstract IWorker CreateNewWorker(HttpEndpoint? pollEndpointIfApplicableOrNull = null);

    public abstract EndpointKind EndpointKind { get; }

    public override ServiceScalingSettings GetDefaultSettings() => new()
    {
        ServiceName = Name,
        MinWorkers = 1,
        MaxWorkers = 3,
        IntervalToCheckForUsage = TimeSpan.FromMinutes(1),
        ThresholdForTooHighUsage = 0.4f,
        AllowedIdleIntervals = 2,
        MinutesToKeepStoppedWorkers = 5
    };

    protected override void StartMinimumWorkers()
    {
        foreach (var endpoint in Endpoints)
        {
            // Counts existing workers per endpoint instance. With MinWorkers 1 and three
            // endpoints, an endpoint that already has a worker starts none, and each of the others
            // starts one.
            for (var i = Workers.Count(w => w.Endpoint == endpoint); i < ScalingSettings.MinWorkers; i++)
            {
                StartWorker(endpoint);
            }
        }
    }

    /// <summary>
    /// For example, 3 endpoints × MinWorkers 1 = 3 required workers.
    /// </summary>
    protected override int MinimumRequiredWorkers => Endpoints.Count * ScalingSettings.MinWorkers;

    /// <summary>
    /// An endpoint not yet known is added, so later minimum and scaling passes include it.
    /// </summary>
    private void StartWorker(HttpEndpoint? pollEndpoint)
    {
        if (pollEndpoint != null && !Endpoints.Contains(pollEndpoint))
        {
            Endpoints.Add(pollEndpoint);
        }

        // Reuse needs the stopped worker to point to the very same endpoint instance and to have
        // no crash time; otherwise a new worker is created for this endpoint.
        var worker = StoppedWorkers
            .Any(sw => ReferenceEquals(sw.Endpoint, pollEndpoint) && sw.Crashed == null)
            ? StoppedWorkers.First(sw => ReferenceEquals(sw.Endpoint, pollEndpoint) && sw.Crashed == null)
            : CreateNewWorker(pollEndpoint);

        if (StoppedWorkers.Contains(worker))
        {
            StoppedWorkers.Remove(worker);
        }

        // The crash count is per endpoint: more than 500 crashes within the past hour block this
        // start.
        if (StoppedWorkers.Count(w =>
                ReferenceEquals(w.Endpoint, pollEndpoint) && w.Crashed != null &&
                (EnvironmentService.DateTimeService.UtcNow - w.Crashed.Value).TotalHours < 1) > 500)
        {
            // If this is the only endpoint, the whole manager stops as Crashed; otherwise the
            // status is set to PartiallyStopped and the other endpoints keep running.
            if (Endpoints.Count == 1)
            {
                Stop(WorkerManagerStatus.Crashed);
            }
            else
            {
                Status = WorkerManagerStatus.PartiallyStopped;
            }
        }
        else
        {
            Workers.Add(worker);
            worker.Start();
        }

        OnRunningWorkersChanged();
    }

    /// <summary>
    /// Starts one worker for every endpoint, not one in total.
    /// </summary>
    protected override void StartSingleWorker()
    {
        foreach (var endpoint in Endpoints)
        {
            StartWorker(endpoint);
        }
    }

    protected override void
        StartAnotherWorkerIfTooHighUsage(DateTime timeBeforeDelay, double tooHighUsage)
    {
        // Groups running workers by endpoint, so each endpoint's busyness and MaxWorkers limit are
        // judged on their own.
        var workersGroupedByEndpoints = Workers.GroupBy(a => a.Endpoint).Select(g => new { Endpoint = g.Key, Workers = g });

        foreach (var groupOfWorker in workersGroupedByEndpoints)
        {
            var shouldStartAnother = groupOfWorker
                .Workers
                .All(w =>
                    w.Jobs.Where(pr => pr.StartTime > timeBeforeDelay || pr.StillRunning)
                        .Sum(pr => ((pr.EndTime ?? EnvironmentService.DateTimeService.UtcNow) - pr.StartTime)
                            .TotalSeconds) >
                    tooHighUsage);

            // With MaxWorkers 3, an endpoint that already has 3 workers gets no more, however busy
            // they are.
            if (shouldStartAnother && Workers.Count(w => w.Endpoint == groupOfWorker.Endpoint) < ScalingSettings.MaxWorkers)
            {
                StartWorker(groupOfWorker.Endpoint);
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            eventAggregator.GetEvent<HttpPollRegisteredEvent>().Unsubscribe(PollRegistered);
            eventAggregator.GetEvent<HttpPollUnregisteredEvent>().Unsubscribe(PollUnregistered);
            eventAggregator.GetEvent<PartnerDeletedEvent>().Unsubscribe(PollUnregistered);
            eventAggregator.GetEvent<PartnerUpdatedEvent>().Unsubscribe(PartnerUpdated);
        }
    }

    /// <summary>
    /// The base cleanup runs first, then the event handlers are unsubscribed.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
