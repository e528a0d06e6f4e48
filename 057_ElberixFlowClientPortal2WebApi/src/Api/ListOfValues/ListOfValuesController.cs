/*
 * Manages list-of-values definitions under api/listOfValues: reads, create, update, delete and the
 * exists check go to the list-of-values service, and execution goes to a separate execution
 * service. Listing all definitions and executing one carry no NcAuthorize attribute, while the
 * single read, every write and the exists check do. Execution builds a session context from the
 * caller identity inherited from BaseController and passes it on with the posted id, row filter
 * and global variables.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services.ListOfValues;
using Elberix.Flow.Client.Portal2.Web.Api.Filters;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using Elberix.Flow.Client.Portal2.Web.Api.Models.Execution;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SessionContext = Elberix.Flow.Client.Portal2.Misc.SessionContext;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.ListOfValues
{
    [Route("api/listOfValues")]
    public class ListOfValuesController : BaseController
    {
        private readonly IListOfValuesService listOfValuesService;
        private readonly IListOfValuesExecutionService listOfValuesExecutionService;

        public ListOfValuesController(IHeaders headers,
                                      IListOfValuesService listOfValuesService,
                                      IListOfValuesExecutionService listOfValuesExecutionService,
                                      IHeadersReader headersReader)
            : base(headers, headersReader)
        {
            // Both services are checked here, so a missing registration fails when the controller
            // is built, not on the first request.
            this.listOfValuesService = listOfValuesService ?? throw new ArgumentNullException(nameof(listOfValuesService));
            this.listOfValuesExecutionService = listOfValuesExecutionService ?? throw new ArgumentNullException(nameof(listOfValuesExecutionService));
        }

        [HttpGet]
        public IEnumerable<LovBaseDto> Get() => listOfValuesService.GetMany().ToList();

        [HttpGet("{id}")]
        [NcAuthorize]
        public LovDto Get(Guid id) => listOfValuesService.Get(id);

        [HttpPost]
        [NcAuthorize]
        public Guid Post([FromBody] LovDto listOfValueDto) => listOfValuesService.Create(listOfValueDto);

        [HttpPut]
        [NcAuthorize]
        public void Put([FromBody] LovDto listOfValueDto)
        {
            listOfValuesService.Update(listOfValueDto);
        }

        [HttpDelete("{id}")]
        [NcAuthorize]
        public void Delete(Guid id) => listOfValuesService.Delete(id);

        [HttpPost("exists")]
        [NcAuthorize]
        public bool Exists([FromBody] LovDto listOfValueDto) => listOfValuesService.Exists(listOfValueDto.Id, listOfValueDto.Name);

        [HttpPost("execution")]
        public async Task<LovExecutionResultDto> Execution([FromBody] ListOfValuesExecution listOfValuesExecution)
        {
            // A new SessionContext is built on each call from the five caller values, while
            // RowFilter and GlobalVariables are passed on as received.
            return await listOfValuesExecutionService.Execute(
                                new SessionContext(SittingKey, SessionKey, UserName, Language, DeviceId),
                                listOfValuesExecution.Id, 
                                listOfValuesExecution.RowFilter, 
                                listOfValuesExecution.GlobalVariables);
        }
    }
}
