/*
 * Loads one level of tree nodes. It runs the node query built from the request model, then for
 * each returned row, in parallel, runs a count query to learn whether that node has children, and
 * finally sorts the nodes by title. The one builder and data provider are shared by all parallel
 * iterations.
 */
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.PortletPlugin.GenericTree.Model;
using ElbeRix.Portal.PortletPlugin.GenericTree.QueryBuilders;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Portal.PortletPlugin.GenericTree.Executors
{
    class TreeQueryExecutor
    {
        private readonly QueryBuilder _queryBuilder;
        private readonly IDataProvider _dataProvider;
        public TreeQueryExecutor(IDataProvider dataProvider,
                        QueryBuilder queryBuilder)
        {
            if (dataProvider == null)
                throw new ArgumentNullException("dataProvider");

            if (queryBuilder == null)
                throw new ArgumentNullException("queryBuilder");

            _dataProvider = dataProvider;
            _queryBuilder = queryBuilder;
        }
        public List<NodeViewModel> Execute(GenericTreeViewModel model)
        {
            // A concurrent bag is used because parallel iterations add to it, and its order is
            // arbitrary, hence the sort by title at the end.
            var toReturn = new ConcurrentBag<NodeViewModel>();
            var gtQuery = _queryBuilder.BuildNodeQuery(model);
            var data = _dataProvider.ExecuteQuery(gtQuery);
            Parallel.ForEach(data.AsEnumerable(), row =>
            {
                // model.Node and model.Title are column names. The row's Node value becomes the
                // node id and the parent value in its count query.
                var id = row[model.Node].ToString();
                var qCount = _queryBuilder.BuildCountQuery(id, model);
                int totalChildren = Convert.ToInt32(_dataProvider.ExecuteScalar(qCount));
                var childNode = new NodeViewModel
                {
                    HasChildren = totalChildren > 0 ? true : false,
                    Id = id,
                    Title = row[model.Title].ToString()
                };

                toReturn.Add(childNode);
            });
            return toReturn.OrderBy(x => x.Title).ToList();
        }
    }
}
