/*
 * Turns each non-blank line of standard input into a reflective call on a service resolved from an
 * Autofac container, and writes exactly one output line for it. Main prepares the database and the
 * container from one connection string, then loops. Execute parses the line, finds the interface
 * and the overload, converts the arguments and invokes the service. Main serializes whatever
 * Execute returns; if Execute throws, Main unwraps the exception and prints its message instead.
 * Blank lines produce no output, so output lines pair one-to-one with non-blank input lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Host
{
    /// <summary>
    /// The service host: creates the schema, builds the container, then serves typed commands from standard input,
    /// one a line: `IServiceName.Method {"parameter": value, ...}`. Each result is printed as one line of JSON,
    /// each failure as `error: message`.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// With reference loops ignored, entity graphs that point back at their parents still
        /// serialize; the looping property is left out instead of Json.NET throwing.
        /// </summary>
        private static readonly JsonSerializerSettings _jsonSettings = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };

        public static int Main(string[] args)
        {
            var connectionString = Composition.ConnectionString;

            Composition.EnsureDatabase(connectionString);

            using (var container = Composition.BuildContainer(connectionString))
            {
                // The readiness marker goes to standard error, so standard output carries only
                // result and error lines.
                Console.Error.WriteLine("ready");

                string line;
                // The loop runs until end of input (ReadLine returns null); then the container is
                // disposed and the exit code is 0.
                while ((line = Console.ReadLine()) != null)
                {
                    if (string.IsNullOrWhiteSpace(line))
                        continue;

                    try
                    {
                        // Failures in parsing, lookup, invocation or serialization all land in the
                        // catch below, so one bad line never ends the loop.
                        Console.WriteLine(JsonConvert.SerializeObject(Execute(container, line), _jsonSettings));
                    }
                    catch (Exception exception)
                    {
                        // Reflection wraps an exception thrown by the service in
                        // TargetInvocationException, and aggregates can nest further layers;
                        // peeling them prints the service's own message, e.g. an
                        // ArgumentException's text rather than "Exception has been thrown by the
                        // target of an invocation".
                        while ((exception is TargetInvocationException || exception is AggregateException) && exception.InnerException != null)
                            exception = exception.InnerException;

                        // Only Environment.NewLine sequences are replaced, which keeps a
                        // multi-line message on one output line.
                        Console.WriteLine("error: " + exception.Message.Replace(Environment.NewLine, " "));
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Parses `target [json]`, selects the interface and the overload, builds the argument
        /// array and invokes the resolved service; returns the object that Main prints.
        /// </summary>
        public static object Execute(IComponentContext container, string command)
        {
            command = command.Trim();

            var separator = command.IndexOf(' ');
            var target = separator < 0 ? command : command.Substring(0, separator);
            // Everything after the first space must be a JSON object, and JObject.Parse throws on
            // anything else, such as an array; with no space the call has no named arguments.
            var arguments = separator < 0 ? new JObject() : JObject.Parse(command.Substring(separator + 1));

            // Splitting at the last dot means a dotted prefix stays in the service name, e.g.
            // `A.IFoo.Get` searches for a type whose simple Name is `A.IFoo`.
            var dot = target.LastIndexOf('.');
            if (dot < 0)
                throw new ArgumentException("A command is IServiceName.Method {json arguments}.");

            var serviceName = target.Substring(0, dot);
            var methodName = target.Substring(dot + 1);

            // Only interfaces in the assembly that defines Entity are searched, matched by simple
            // name with case; if two share a name, the first enumerated wins.
            var serviceType = typeof(Entity).Assembly.GetTypes().FirstOrDefault(t => t.IsInterface && t.Name == serviceName);
            if (serviceType == null)
                throw new ArgumentException(string.Format("No service is named {0}.", serviceName));

            // The dictionary's comparer makes the ContainsKey and TryGetValue lookups below match
            // parameter names without regard to case.
            var values = arguments.Properties().ToDictionary(p => p.Name, p => p.Value, StringComparer.OrdinalIgnoreCase);

            // A candidate must cover every parameter (supplied, ServiceHeader, optional or out),
            // and every supplied name must be one of its parameters; the longest candidate wins.
            // Example: `{"id":1}` against Get(id) and Get(id, ServiceHeader h) qualifies both, and
            // the two-parameter one is chosen. On equal length, GetMethods order decides.
            var method = serviceType.GetMethods()
                .Where(m => m.Name == methodName && m.GetParameters().All(p => values.ContainsKey(p.Name) || p.ParameterType == typeof(ServiceHeader) || p.IsOptional || p.IsOut))
                .Where(m => values.Keys.All(k => m.GetParameters().Any(p => string.Equals(p.Name, k, StringComparison.OrdinalIgnoreCase))))
                .OrderByDescending(m => m.GetParameters().Length)
                .FirstOrDefault();

            if (method == null)
                throw new ArgumentException(string.Format("{0} has no method {1} taking ({2}).", serviceName, methodName, string.Join(", ", values.Keys)));

            // Supplied values convert to the parameter type, or to the element type for ref/out.
            // An unsupplied ServiceHeader gets Composition's default header, an unsupplied out
            // gets null, and an optional parameter gets its declared default.
            var parameters = method.GetParameters().Select(p =>
            {
                JToken value;
                if (values.TryGetValue(p.Name, out value))
                    return value.ToObject(p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType);

                return p.ParameterType == typeof(ServiceHeader) ? Composition.DefaultServiceHeader : p.IsOut ? null : p.DefaultValue;
            }).ToArray();

            // Invoke writes ref and out results back into the parameters array, which the block
            // below reads by Position.
            var result = method.Invoke(container.Resolve(serviceType), parameters);

            // A method that returns nothing, or gives results back through out or ref parameters, prints its return
            // value (if any) as "return" beside the arguments that the command named and its out and ref arguments,
            // as the call left them (a StringBuilder as its text).
            if (method.ReturnType == typeof(void) || method.GetParameters().Any(p => p.ParameterType.IsByRef))
            {
                var printed = method.ReturnType == typeof(void) ? new Dictionary<string, object>() : new Dictionary<string, object> { { "return", result } };
                foreach (var p in method.GetParameters().Where(p => p.ParameterType.IsByRef || values.ContainsKey(p.Name)))
                    printed[p.Name] = parameters[p.Position] is StringBuilder ? parameters[p.Position].ToString() : parameters[p.Position];

                return printed;
            }

            // This point is reached only by methods that return a value and have no ref or out
            // parameters.
            var task = result as Task;
            if (task == null)
                return result;

            // Blocks until the task completes; a faulted task rethrows here, and Main prints that
            // error.
            task.GetAwaiter().GetResult();

            var resultProperty = task.GetType().GetProperty("Result");

            // The declared return type decides, not the runtime task type, because an async method
            // declared as plain Task may still expose a Result property at run time; a plain Task
            // yields null.
            return method.ReturnType.IsGenericType ? resultProperty.GetValue(task) : null;
        }
    }
}
