// Stand-in for AutoMapper's static API of its versions up to 4 (Mapper.CreateMap, Mapper.Map), which no
// served AutoMapper holds. Maps are recorded as they are created and handed on to the served AutoMapper:
// its configuration is built anew from all recorded maps when a map is added, and it does the mapping.
extern alias Served;

using System.Linq.Expressions;

namespace AutoMapper
{
    public static class Mapper
    {
        private static readonly object Sync = new object();
        private static readonly List<Action<Served::AutoMapper.IMapperConfigurationExpression>> Maps = new();
        private static Served::AutoMapper.IMapper _mapper;

        public static IMappingExpression<TSource, TDestination> CreateMap<TSource, TDestination>()
        {
            var expression = new MappingExpression<TSource, TDestination>();
            lock (Sync)
            {
                Maps.Add(cfg => expression.Apply(cfg.CreateMap<TSource, TDestination>()));
                _mapper = null;
            }
            return expression;
        }

        public static TDestination Map<TDestination>(object source) => Current.Map<TDestination>(source);

        public static TDestination Map<TSource, TDestination>(TSource source) => Current.Map<TSource, TDestination>(source);

        public static TDestination Map<TSource, TDestination>(TSource source, TDestination destination) =>
            Current.Map(source, destination);

        private static Served::AutoMapper.IMapper Current
        {
            get
            {
                lock (Sync)
                {
                    if (_mapper == null)
                    {
                        var maps = Maps.ToList();
                        _mapper = new Served::AutoMapper.MapperConfiguration(cfg => maps.ForEach(m => m(cfg))).CreateMapper();
                    }
                    return _mapper;
                }
            }
        }
    }

    /// <summary>
    /// Only ForMember is offered here, unlike AutoMapper's IMappingExpression, which also has
    /// members such as ReverseMap and AfterMap.
    /// </summary>
    public interface IMappingExpression<TSource, TDestination>
    {
        IMappingExpression<TSource, TDestination> ForMember<TMember>(Expression<Func<TDestination, TMember>> destinationMember,
            Action<IMemberConfigurationExpression<TSource>> memberOptions);
    }

    /// <summary>
    /// Only MapFrom and Ignore are offered, unlike AutoMapper's member options, which also include
    /// conditions and value resolvers.
    /// </summary>
    public interface IMemberConfigurationExpression<TSource>
    {
        void MapFrom<TMember>(Expression<Func<TSource, TMember>> sourceMember);

        void Ignore();
    }

    internal sealed class MappingExpression<TSource, TDestination> : IMappingExpression<TSource, TDestination>
    {
        private readonly List<Action<Served::AutoMapper.IMappingExpression<TSource, TDestination>>> _members = new();

        public IMappingExpression<TSource, TDestination> ForMember<TMember>(Expression<Func<TDestination, TMember>> destinationMember,
            Action<IMemberConfigurationExpression<TSource>> memberOptions)
        {
            var options = new MemberConfiguration<TSource, TDestination, TMember>();
            memberOptions(options);
            _members.Add(e => e.ForMember(destinationMember, options.Apply));
            return this;
        }

        internal void Apply(Served::AutoMapper.IMappingExpression<TSource, TDestination> expression) => _members.ForEach(m => m(expression));
    }

    internal sealed class MemberConfiguration<TSource, TDestination, TMember> : IMemberConfigurationExpression<TSource>
    {
        private Action<Served::AutoMapper.IMemberConfigurationExpression<TSource, TDestination, TMember>> _option = _ => { };

        public void MapFrom<TSourceMember>(Expression<Func<TSource, TSourceMember>> sourceMember) => _option = o => o.MapFrom(sourceMember);

        public void Ignore() => _option = o => o.Ignore();

        internal void Apply(Served::AutoMapper.IMemberConfigurationExpression<TSource, TDestination, TMember> options) => _option(options);
    }
}

namespace AutoMapper.Internal
{
    public static class PrimitiveExtensions
    {
        public static string ToNullSafeString(this object value) => value?.ToString();
    }
}
