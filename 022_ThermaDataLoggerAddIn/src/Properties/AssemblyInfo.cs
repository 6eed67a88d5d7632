using System.Runtime.InteropServices;

[assembly: Guid("ab19adf7-6bc3-48b9-a5bc-94d0ac69314d")]
