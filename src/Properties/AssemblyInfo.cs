using System.Runtime.InteropServices;

// The application id under which the Board server's SSL bindings are registered with http.sys (SSLUtils).
[assembly: Guid("cd5928d1-12ef-48d1-9dc0-7b8df23b142e")]
