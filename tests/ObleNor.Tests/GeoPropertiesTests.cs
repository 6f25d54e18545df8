/*
 * Checks that choosing a strength model on a solid is written through to the proxy's stored
 * document. A temporary JSON project holding one solid with tag 1 is opened. That solid's
 * MaterialPropertyType is then set to Hoek_Brown, and the rock properties read back must hold 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObleNor;
using Xunit;

namespace ObleNor.Tests
{
    public class GeoPropertiesTests
    {
        [Fact]
        public void TheChosenStrengthModelOfASolidReachesTheDocument()
        {
            string path = Path.GetTempFileName();
            // The stored type starts at 2.0, so the assertion can only pass if the new choice was
            // actually written.
            File.WriteAllText(path, "{ \"Name\": \"Pit\", \"Solids\": [ { \"Tag\": 1, \"Name\": \"Granite\", \"HashCode\": 11, \"Properties\": { \"MaterialPropertyType\": 2.0 } } ] }");
            var proxy = new OCCTProxy("Pit", path);
            var solid = new ShapeItem(null, "Granite", proxy, 1, 11);

            solid.Properties.MaterialPropertyType = StrengthModel.Hoek_Brown;

            var names = new List<string>();
            var values = new List<string>();
            // Names and values come back as parallel lists, so the position of a name gives the
            // position of its value.
            proxy.LoadRockPropertiesFromOCAF(names, values, new List<IntPtr>(), (IntPtr)1);
            File.Delete(path);
            // LoadRockProperties reads 1 as Hoek-Brown when the project is opened again.
            Assert.Equal("1", values[names.IndexOf("MaterialPropertyType")]);
        }
    }
}
