// Stands in for the OData v4 client's DataServiceQuery<T>: a query on a resource path with its query
// options, whose LINQ provider turns Where, OrderBy, OrderByDescending, Skip and Take into $filter,
// $orderby, $skip and $top (a Select is applied to the entities that come back). Execute() gives the
// first page of the answer (GetContinuation() leads to the next); enumerating the query gives every page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;

namespace Microsoft.OData.Client
{
    public class DataServiceQuery<T> : DataServiceRequest, IOrderedQueryable<T>, IQueryProvider
    {
        readonly DataServiceContext context;
        readonly string resourcePath;
        readonly List<KeyValuePair<string, string>> options;

        public DataServiceQuery(DataServiceContext context, string resourcePath)
            : this(context, resourcePath, new List<KeyValuePair<string, string>>())
        {
        }

        DataServiceQuery(DataServiceContext context, string resourcePath, List<KeyValuePair<string, string>> options)
            : base(BuildUri(context, resourcePath, options))
        {
            this.context = context;
            this.resourcePath = resourcePath;
            this.options = options;
        }

        public DataServiceContext Context { get { return context; } }

        public DataServiceQuery<T> AddQueryOption(string name, object value)
        {
            return With(name, Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public IEnumerable<T> Execute()
        {
            return context.Execute<T>(RequestUri);
        }

        // Enumerating the query reads every page the server gives.
        public IEnumerator<T> GetEnumerator()
        {
            for (var page = context.Execute<T>(RequestUri); page != null; page = page.GetContinuation() == null ? null : context.Execute(page.GetContinuation()))
                foreach (var item in page)
                    yield return item;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public Type ElementType { get { return typeof(T); } }

        public Expression Expression { get { return Expression.Constant(this); } }

        public IQueryProvider Provider { get { return this; } }

        public override string ToString()
        {
            return RequestUri.ToString();
        }

        DataServiceQuery<T> With(string name, string value)
        {
            var newOptions = options.Where(o => o.Key != name).ToList();
            newOptions.Add(new KeyValuePair<string, string>(name, value));
            return new DataServiceQuery<T>(context, resourcePath, newOptions);
        }

        string Option(string name)
        {
            return options.Where(o => o.Key == name).Select(o => o.Value).FirstOrDefault();
        }

        static Uri BuildUri(DataServiceContext context, string resourcePath, List<KeyValuePair<string, string>> options)
        {
            var root = context.BaseUri.ToString();
            var uri = root.TrimEnd('/') + "/" + resourcePath;
            if (options.Count > 0)
                uri += "?" + string.Join("&", options.Select(o => o.Key + "=" + Uri.EscapeDataString(o.Value)));
            return new Uri(uri);
        }

        // The LINQ operators arrive here one by one, each on the query the one before it made.
        IQueryable<TElement> IQueryProvider.CreateQuery<TElement>(Expression expression)
        {
            var call = (MethodCallExpression)expression;
            var lambda = call.Arguments.Count > 1 ? StripQuotes(call.Arguments[1]) as LambdaExpression : null;
            switch (call.Method.Name)
            {
                case "Where":
                    var filter = FilterTranslator.Translate(lambda.Body, lambda.Parameters[0]);
                    var before = Option("$filter");
                    return (IQueryable<TElement>)With("$filter", before == null ? filter : "(" + before + ") and (" + filter + ")");
                case "OrderBy":
                    return (IQueryable<TElement>)With("$orderby", FilterTranslator.Translate(lambda.Body, lambda.Parameters[0]));
                case "OrderByDescending":
                    return (IQueryable<TElement>)With("$orderby", FilterTranslator.Translate(lambda.Body, lambda.Parameters[0]) + " desc");
                case "Skip":
                    return (IQueryable<TElement>)With("$skip", Convert.ToString(((ConstantExpression)call.Arguments[1]).Value, CultureInfo.InvariantCulture));
                case "Take":
                    return (IQueryable<TElement>)With("$top", Convert.ToString(((ConstantExpression)call.Arguments[1]).Value, CultureInfo.InvariantCulture));
                case "Select":
                    var selector = (Func<T, TElement>)lambda.Compile();
                    return Enumerable.Select(this, selector).AsQueryable();
                default:
                    throw new NotSupportedException("The method '" + call.Method.Name + "' is not supported.");
            }
        }

        IQueryable IQueryProvider.CreateQuery(Expression expression)
        {
            throw new NotSupportedException();
        }

        TResult IQueryProvider.Execute<TResult>(Expression expression)
        {
            throw new NotSupportedException("The method '" + ((MethodCallExpression)expression).Method.Name + "' is not supported.");
        }

        object IQueryProvider.Execute(Expression expression)
        {
            throw new NotSupportedException();
        }

        static Expression StripQuotes(Expression e)
        {
            while (e.NodeType == ExpressionType.Quote)
                e = ((UnaryExpression)e).Operand;
            return e;
        }
    }
}
