/*
 * Builds a collection view of an item creation sub task: each item is mapped by
 * WebCreatedSubTaskItemMapper and then given the sub task's icon. Only MapFrom works, and the
 * other three members throw NotImplementedException. As a result, this mapper has to be called
 * directly and cannot be chosen through ShouldMapFrom or ShouldMapTo.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Web
{
    public class WebItemCreationSubTaskItemCollectionMapper : IMapper<ItemCreationSubTask, WebItemCreationSubTaskItemCollection>
    {
        private readonly WebCreatedSubTaskItemMapper webCreatedSubTaskItemMapper;

        public WebItemCreationSubTaskItemCollectionMapper(WebCreatedSubTaskItemMapper webCreatedSubTaskItemMapper)
        {
            if (webCreatedSubTaskItemMapper == null)
            {
                throw new ArgumentNullException(nameof(webCreatedSubTaskItemMapper));
            }
            
            this.webCreatedSubTaskItemMapper = webCreatedSubTaskItemMapper;
        }

        public bool ShouldMapFrom(ItemCreationSubTask from)
        {
            throw new NotImplementedException();
        }

        public bool ShouldMapTo(WebItemCreationSubTaskItemCollection to)
        {
            throw new NotImplementedException();
        }

        public WebItemCreationSubTaskItemCollection MapFrom(ItemCreationSubTask from)
        {
            var result = new WebItemCreationSubTaskItemCollection
            {
                NewText =  from.NewText
            };
            result.Items.AddRange(from.Items.Select(checkListSubTaskItem => webCreatedSubTaskItemMapper.MapFrom(checkListSubTaskItem)));

            // Setting the icon after mapping overwrites whatever IconString
            // WebCreatedSubTaskItemMapper produced, so every item shows the sub task's icon.
            foreach (var webItem in result.Items)
            {
                webItem.IconString = from.IconString;
            }
            
            return result;
        }

        public void MapTo(WebItemCreationSubTaskItemCollection from, ItemCreationSubTask to)
        {
            throw new NotImplementedException();
        }
    }
}
