/*
 * Registers AutoMapper maps from the Post and Comment entities to their view models. The public
 * entry point only calls the private setup method.
 */
namespace ElbeRix.Portal.PortletPlugin.NewsViewer
{
    using System;
    using System.Web;
    using Autofac;
    using FluentNHibernate.Cfg;
    using FluentNHibernate.Cfg.Db;
    using NHibernate;
    using NHibernate.Criterion;
    using ElbeRix.Portal.DAL.NHibernateConfiguration;
    using ElbeRix.Portal.Interfaces;
    using NHibernate.Cfg;
    using System.Web.Http;
    using System.Xml.Serialization;
    using AutoMapper;
    using DAL.Entities;
    using Models;

    public class PluginMappings
    {
        public static void RegistersMappings()
        {
            MapEntitiesToViewModels();
        }

        private static void MapEntitiesToViewModels()
        {
            // A null Image becomes an empty string, because Convert.ToBase64String throws on null.
            // Other image bytes become a Base64 string.
            Mapper.CreateMap<Post, PostViewModel>()
                .ForMember(e => e.Image, opt => opt.MapFrom(src => src.Image == null? "" : Convert.ToBase64String(src.Image)));

            // Comment properties map by matching names, with no overrides.
            Mapper.CreateMap<Comment, CommentViewModel>();
        }
    }

}
