/*
 * Wraps a single settable integer Version value and has no other members.
 */
using System;

namespace PelroTra
{
    public class VersionInfo
    {
        public int Version { get; set; }
    }
}
