/*
 * Holds GLSL fragment shaders as string constants, plus a pass-through vertex shader, and the
 * helpers that pick and prepare one of them. ThemeFromExeName turns the executable's file name
 * into a lowercase theme key. ThemeLabel, SpansMonitors and FragmentFor each switch on that same
 * key to give a display name, a spanning flag and raw shader source. The raw source must then go
 * through Prepare, or through PrepareFragment, which calls Prepare first. Only those two produce a
 * "#version 120" header and strip the GLSL ES precision lines.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace AxiomScreensaver {
    /// <summary>
    /// Every fragment shader here reads uRes as the drawing size in pixels and uTime as a running
    /// time value, and divides gl_FragCoord by uRes to get uv. Their hash returns fract output in
    /// [0,1), so noise is also in [0,1). Their fbm sums halving octaves, so five octaves stay below
    /// 0.96875 and four stay below 0.9375.
    /// </summary>
    static class Shaders {
        /// <summary>
        /// Green smoke. p spans -1..1 vertically and -aspect..aspect horizontally, and is swirled
        /// by an angle of 0.9/(rad+1.1): about 0.82 rad at the centre and 0.43 at rad 1. It is then
        /// warped twice through fbm for density f, ridge veins and iso threads. A light point
        /// wanders within ±0.82·aspect by ±0.62, and six earlier positions, 0.55 time units apart,
        /// are weighted 6/7 down to 1/7 as a trail. Its glow 0.10/(d²+0.10) is 1 on the point and
        /// 0.5 at distance ≈0.32. The tone map 1−exp(−1.5·col) keeps colour below 1, and the dither
        /// adds at most ±0.5/255.
        /// </summary>
        public const string ABSINTHE = @"
    precision highp float;
    uniform vec2  uRes;
    uniform float uTime;

    float hash(vec2 p){
        p = fract(p * vec2(123.34, 456.21));
        p += dot(p, p + 45.32);
        return fract(p.x * p.y);
    }
    float noise(vec2 p){
        vec2 i = floor(p);
        vec2 f = fract(p);
        vec2 u = f * f * (3.0 - 2.0 * f);
        float a = hash(i);
        float b = hash(i + vec2(1.0, 0.0));
        float c = hash(i + vec2(0.0, 1.0));
        float d = hash(i + vec2(1.0, 1.0));
        return mix(mix(a, b, u.x), mix(c, d, u.x), u.y);
    }
    float fbm(vec2 p){
        float v = 0.0;
        float a = 0.5;
        for (int i = 0; i < 5; i++){
            v += a * noise(p);
            p = p * 2.03 + vec2(1.7, 9.2);
            a *= 0.5;
        }
        return v;
    }
    mat2 rot(float a){ float c = cos(a), s = sin(a); return mat2(c, -s, s, c); }
    vec2 orbit(float t, float r){ return vec2(cos(t), sin(t)) * r; }

    void main(){
        vec2 uv = gl_FragCoord.xy / uRes.xy;
        float aspect = uRes.x / uRes.y;
        vec2 p = (uv - 0.5) * vec2(aspect, 1.0) * 2.0;
        vec2 p0 = p;
        float t = uTime * 0.07;
        float va = min(aspect, 1.78);                            // vignet-aspect: ook breed over meerdere schermen

        // De fee: een dwaallicht dat traag over het hele canvas zwerft.
        float sx = aspect * 0.82, sy = 0.62;
        vec2 fairy = vec2(sx * sin(uTime * 0.083), sy * sin(uTime * 0.131 + 1.3) * cos(uTime * 0.047));
        vec2 fd = p0 - fairy;
        float fd2 = dot(fd, fd);
        float flight = 0.10 / (fd2 + 0.10);                     // zacht licht op de rook
        float fcore  = 0.0018 / (fd2 + 0.0018);                 // de fee zelf
        float fflare = exp(-abs(fd.y) * 70.0) * exp(-abs(fd.x) * 2.2) * 0.55;  // lensstreep
        float trail = 0.0;
        for (int k = 1; k < 7; k++){
            float tk = uTime - float(k) * 0.55;
            vec2 pk = vec2(sx * sin(tk * 0.083), sy * sin(tk * 0.131 + 1.3) * cos(tk * 0.047));
            vec2 dk = p0 - pk;
            trail += (0.0009 / (dot(dk, dk) + 0.0012)) * (1.0 - float(k) / 7.0);
        }

        // Traag draaikolk: dichter bij het hart draait de rook sneller.
        float rad = length(p);
        p = rot(0.55 * sin(t * 0.7) + 0.9 / (rad + 1.1)) * p;

        // Dubbel gewarpte rook.
        vec2 sp = p * 1.25;
        vec2 q = vec2(fbm(sp + orbit(t * 0.9, 3.0)),
                      fbm(sp + vec2(5.2, 1.3) + orbit(-t * 0.7, 2.6)));
        vec2 r = vec2(fbm(sp + 2.4 * q + vec2(1.7, 9.2) + orbit(t * 0.5, 1.9)),
                      fbm(sp + 2.4 * q + vec2(8.3, 2.8) + orbit(-t * 0.6, 2.2)));
        float f = fbm(sp + 2.2 * r);

        // Neonaders: scherpe richels in het gewarpte veld.
        float ridge = 1.0 - abs(2.0 * fbm(sp * 1.6 + 3.1 * r + orbit(t * 0.4, 1.3)) - 1.0);
        float vein = pow(ridge, 14.0);
        float halo = pow(ridge, 4.0);

        // Fijne iso-draden die door de rook kruipen.
        float d = abs(fract(f * 5.0 - uTime * 0.035) - 0.5);
        float thread = 0.0035 / (d + 0.004) * smoothstep(0.25, 0.75, f);

        // Ademend groen hart.
        float breath = 0.5 + 0.5 * sin(uTime * 0.45);
        float heart = exp(-rad * rad * (1.4 - 0.5 * breath));

        vec3 abyss   = vec3(0.000, 0.018, 0.010);
        vec3 smoke   = vec3(0.010, 0.170, 0.080);
        vec3 fee     = vec3(0.180, 0.780, 0.120);
        vec3 neon    = vec3(0.220, 1.000, 0.060);
        vec3 hot     = vec3(0.820, 1.000, 0.550);

        float dens = smoothstep(0.35, 0.85, f);                  // rookdichtheid
        vec3 col = mix(abyss, smoke, dens * dens);
        col = mix(col, fee * 0.45, clamp(pow(r.x, 4.0) * 1.4, 0.0, 1.0) * dens);
        col += vec3(0.0, 0.06, 0.07) * q.y * q.y * dens;         // teal in de diepte
        col += neon * halo * (0.16 + 0.35 * flight) * dens;
        col += mix(neon, hot, vein * vein) * vein * (0.7 + 1.4 * dens) * (1.0 + 2.2 * flight);
        col += neon * thread * (0.45 + 0.8 * flight);
        col += mix(fee, hot, 0.3) * heart * (0.08 + 0.10 * breath);
        col += fee * flight * (0.10 + 0.55 * dens);             // de fee verlicht de damp
        col += vec3(0.20, 0.95, 0.35) * trail * 0.9;
        col += mix(neon, vec3(0.6, 1.0, 0.85), 0.5) * fflare;

        // Opstijgende vonken (suikerkristallen in de damp).
        vec2 sv = vec2(uv.x * aspect, uv.y - uTime * 0.018) * 26.0;
        vec2 cell = floor(sv);
        vec2 local = fract(sv) - 0.5;
        float h = hash(cell);
        vec2 pos = vec2(hash(cell + 7.1), hash(cell + 3.7)) - 0.5;
        float spark = step(0.86, h) * 0.0016 / (dot(local - pos * 0.6, local - pos * 0.6) + 0.0016);
        spark *= 0.55 + 0.45 * sin(uTime * (0.35 + 0.8 * h) + h * 40.0);
        col += hot * spark * 0.45 * (0.35 + f + 1.5 * flight);

        // Diepte, filmische tonemap en een zware, mysterieuze vignet.
        col *= 0.35 + 0.95 * f;
        col += vec3(0.85, 1.0, 0.8) * fcore * 1.6;              // kern na de diepte: altijd stralend
        col = vec3(1.0) - exp(-col * 1.5);
        float vig = smoothstep(1.2, 0.1, length((uv - 0.5) * vec2(va * 0.8, 1.0)));
        col *= mix(0.10, 1.0, vig);

        // Dither tegen banding in de donkere groenen.
        col += (hash(gl_FragCoord.xy + fract(uTime) * 91.0) - 0.5) / 255.0;
        gl_FragColor = vec4(col, 1.0);
    }
";
        /// <summary>
        /// Red fabric. p is scaled by 2.6 and rotated 0.55 rad, then offset by an fbm warp w, where
        /// each component is in −0.5..0.44. Two sine phases give fold height h and slope. Gaussian
        /// bands around a light slope l0, moving between 0.20 and 0.64, and a cool slope l1, moving
        /// between −0.82 and −0.58, pick which folds catch the light. Depth 0.55+0.9·(w.x+0.5)
        /// ranges from 0.55 to about 1.39. Motes light up only in grid cells whose hash is at least
        /// 0.9. Tone map, vignette and dither then follow the Absinthe pattern with different
        /// constants.
        /// </summary>
        public const string LILITH = @"
    precision highp float;
    uniform vec2  uRes;
    uniform float uTime;

    float hash(vec2 p){
        p = fract(p * vec2(123.34, 456.21));
        p += dot(p, p + 45.32);
        return fract(p.x * p.y);
    }
    float noise(vec2 p){
        vec2 i = floor(p);
        vec2 f = fract(p);
        vec2 u = f * f * (3.0 - 2.0 * f);
        float a = hash(i);
        float b = hash(i + vec2(1.0, 0.0));
        float c = hash(i + vec2(0.0, 1.0));
        float d = hash(i + vec2(1.0, 1.0));
        return mix(mix(a, b, u.x), mix(c, d, u.x), u.y);
    }
    float fbm(vec2 p){
        float v = 0.0;
        float a = 0.5;
        for (int i = 0; i < 4; i++){
            v += a * noise(p);
            p = p * 2.03 + vec2(1.7, 9.2);
            a *= 0.5;
        }
        return v;
    }
    vec2 orbit(float t, float r){ return vec2(cos(t), sin(t)) * r; }

    void main(){
        vec2 uv = gl_FragCoord.xy / uRes.xy;
        float aspect = uRes.x / uRes.y;
        float va = min(aspect, 1.78);                            // vignet-aspect: ook breed over meerdere schermen
        vec2 p = (uv - 0.5) * vec2(aspect, 1.0) * 2.6;
        float ca = cos(0.55), sa = sin(0.55);
        p = mat2(ca, -sa, sa, ca) * p;                          // plooien vallen diagonaal
        float t = uTime * 0.045;

        // De stof: twee lagen plooien over een traag deinend, gewarpt doek.
        // De deining zit in de vorm (amplitude), niet in de helderheid.
        float swell = 0.85 + 0.15 * sin(uTime * 0.11);
        vec2 w = vec2(fbm(p * 0.42 + orbit(t * 0.8, 2.0)),
                      fbm(p * 0.42 + vec2(3.1, 7.7) + orbit(-t * 0.6, 2.4))) - 0.5;
        vec2 s = p + 1.5 * w;
        float ph1 = s.x * 2.3 + 1.3 * swell * sin(s.y * 0.75 + t * 2.4) + t * 1.7;
        float ph2 = s.x * 4.1 - s.y * 1.3 + 0.9 * sin(s.y * 1.15 - t * 1.9) + t * 1.2 + 1.7;
        float h     = 0.66 * sin(ph1) + 0.24 * sin(ph2);        // hoogte van de plooi
        float slope = (0.66 * cos(ph1) + 0.43 * cos(ph2)) * swell;  // helling, -1.1 .. 1.1

        // Warm hoofdlicht strijkt traag heen en weer; koel magenta strijklicht van de andere kant.
        float l0 = 0.42 + 0.22 * sin(uTime * 0.05);
        float l1 = -0.70 + 0.12 * sin(uTime * 0.037 + 2.0);
        float lit   = smoothstep(-0.9, 0.9, slope + 0.35);
        float body  = exp(-pow((slope - l0) * 2.2, 2.0));
        float sheen = exp(-pow((slope - l0) * 5.5, 2.0));
        float gloss = exp(-pow((slope - l0) * 16.0, 2.0));
        float cool  = exp(-pow((slope - l1) * 7.0, 2.0));
        float glint = exp(-pow((0.43 * cos(ph2) - 0.30) * 22.0, 2.0)) * 0.5;  // fijne glans op de kleine plooien
        float weave = 0.93 + 0.07 * sin(ph1 * 64.0 + 3.0 * w.y); // zijdeweving in de glans
        float rim   = smoothstep(0.75, 1.1, abs(slope));        // fluwelen randgloed
        float fold  = smoothstep(-0.95, 0.95, h);               // hoog = licht, dal = schaduw
        float depth = 0.55 + 0.9 * (w.x + 0.5);                 // dieper doek = donkerder

        vec3 shadow  = vec3(0.016, 0.000, 0.004);
        vec3 wine    = vec3(0.240, 0.000, 0.024);
        vec3 crimson = vec3(0.680, 0.010, 0.050);
        vec3 scarlet = vec3(1.000, 0.110, 0.110);
        vec3 blush   = vec3(1.000, 0.660, 0.580);
        vec3 orchid  = vec3(0.560, 0.015, 0.230);

        vec3 col = mix(shadow, wine, lit * (0.25 + 0.75 * fold));
        col += wine * body * 0.8 * fold;
        col += crimson * sheen * weave * (0.6 + 0.6 * fold);
        col += mix(scarlet, blush, 0.5) * (gloss * 1.1 + glint * sheen) * fold;
        col += orchid * cool * 0.45 * (0.3 + 0.7 * fold);
        col += vec3(0.55, 0.0, 0.10) * rim * 0.35 * fold;
        col *= depth;

        // Gloeiende stofdeeltjes die traag door het licht omhoog zweven.
        vec2 sv = vec2(uv.x * aspect, uv.y - uTime * 0.012) * 18.0;
        vec2 cell = floor(sv);
        vec2 local = fract(sv) - 0.5;
        float hc = hash(cell);
        vec2 pos = vec2(hash(cell + 7.1), hash(cell + 3.7)) - 0.5;
        vec2 dl = local - pos * 0.6;
        float mote = step(0.9, hc) * 0.0012 / (dot(dl, dl) + 0.0012);
        mote *= 0.6 + 0.4 * sin(uTime * (0.25 + 0.5 * hc) + hc * 30.0);
        col += vec3(1.0, 0.36, 0.22) * mote * (0.12 + 0.6 * sheen);

        // Vaste, diepe gloed in het midden (geen pulsatie).
        float rad = length((uv - 0.5) * vec2(va, 1.0));
        col += vec3(0.30, 0.0, 0.03) * exp(-rad * rad * 4.0) * 0.16;

        // Filmische tonemap, zware vignet: de randen verdwijnen in het donker.
        col = vec3(1.0) - exp(-col * 1.7);
        float vig = smoothstep(1.25, 0.1, length((uv - 0.5) * vec2(va * 0.85, 1.0)));
        col *= mix(0.14, 1.0, vig);

        // Dither tegen banding in de diepe roden.
        col += (hash(gl_FragCoord.xy + fract(uTime) * 77.0) - 0.5) / 255.0;
        gl_FragColor = vec4(col, 1.0);
    }
";
        /// <summary>
        /// Copies the 2D attribute straight to clip space with z 0 and w 1, so the caller's vertex
        /// positions must already be in the −1..1 clip range.
        /// </summary>
        public const string VERT = @"
    attribute vec2 aPos;
    void main() { gl_Position = vec4(aPos, 0.0, 1.0); }
";

        /// <summary>
        /// Returns the first matching key in test order, so a name containing both "root" and
        /// "fractal" gives "axiom-root". Any name matching no test gives "axiom-pi".
        /// </summary>
        public static string ThemeFromExeName() {
            // Strips folder and extension, then lowercases so the substring tests ignore case; for
            // example "Lilith.scr" becomes "lilith".
            string name = Path.GetFileNameWithoutExtension(Application.ExecutablePath).ToLowerInvariant();
            if (name.Contains("wortel") || name.Contains("root")) return "axiom-root";
            if (name.Contains("fractal")) return "axiom-fractal";
            if (name.Contains("vector")) return "axiom-vector";
            if (name.Contains("topolog")) return "axiom-topology";
            if (name.Contains("tensor")) return "axiom-tensor";
            // Both words are required: "fluidrgb" matches, but a name with only "fluid" falls
            // through to the later tests and ends at "axiom-pi".
            if (name.Contains("fluid") && name.Contains("rgb")) return "dark-fluid-rgb";
            if (name.Contains("absinth")) return "axiom-absinthe";
            if (name.Contains("lilith")) return "axiom-lilith";
            return "axiom-pi";
        }

        // De schermen Pi/Vector/Topology/Fractal tonen op alle monitoren hetzelfde beeld
        // — ongeacht de positie op het bureaublad.
        public static bool SpansMonitors(string theme) {
            // Keys are compared exactly, so only the lowercase strings from ThemeFromExeName
            // match. Tensor, root, fluid, absinthe, lilith and any unknown key all return true.
            switch (theme) {
                case "axiom-pi":
                case "axiom-fractal":
                case "axiom-vector":
                case "axiom-topology":
                    return false; // alle monitoren hetzelfde beeld
                default:
                    return true; // elke monitor ziet zijn eigen stukje van het landschap
            }
        }

        /// <summary>
        /// Maps the same keys as FragmentFor to a display name. Both "axiom-pi" and any
        /// unrecognised key give "Pi".
        /// </summary>
        public static string ThemeLabel(string theme) {
            switch (theme) {
                case "axiom-root": return "Wortel";
                case "axiom-fractal": return "Fractal";
                case "axiom-vector": return "Vector";
                case "axiom-topology": return "Topology";
                case "axiom-tensor": return "Tensor";
                case "dark-fluid-rgb": return "Fluid RGB";
                case "axiom-absinthe": return "Absinthe";
                case "axiom-lilith": return "Lilith";
                default: return "Pi";
            }
        }

        /// <summary>
        /// Returns the raw constant, which still has GLSL ES precision lines and no version header.
        /// Pass it through Prepare or PrepareFragment before compiling it as desktop GLSL 1.20.
        /// Unknown keys get the PI shader.
        /// </summary>
        public static string FragmentFor(string theme) {
            switch (theme) {
                case "axiom-root": return ROOT;
                case "axiom-fractal": return FRACTAL;
                case "axiom-vector": return VECTOR;
                case "axiom-topology": return TOPOLOGY;
                case "axiom-tensor": return TENSOR;
                case "dark-fluid-rgb": return FLUID;
                case "axiom-absinthe": return ABSINTHE;
                case "axiom-lilith": return LILITH;
                default: return PI;
            }
        }

        /// <summary>
        /// Prepare runs first because the uniform is inserted by matching the "#version 120\n" line
        /// that Prepare writes. The rewrite is plain text, so every gl_FragCoord use is shifted,
        /// including the dither in ABSINTHE and LILITH. For example, with uSpanOff (1920,0), pixel
        /// (10,5) is shaded as (1930,5). uv is that value divided by uRes, so uv covers 0..1 across
        /// the whole canvas only when uRes holds the full canvas size.
        /// </summary>
        public static string PrepareFragment(string source) {
            // Elk scherm tekent zijn eigen stukje van het canvas: gl_FragCoord wordt
            // verschoven met uSpanOff, het startpunt van dat scherm in het canvas.
            string body = Prepare(source).Replace(
                "gl_FragCoord", "(gl_FragCoord + vec4(uSpanOff, 0.0, 0.0))");
            // Declares uSpanOff right after the version line, before any use of it. String.Replace
            // would change every copy of the header, but Prepare emits it once at the start.
            return body.Replace("#version 120\n", "#version 120\nuniform vec2 uSpanOff;\n");
        }

        /// <summary>
        /// Builds a GLSL 1.20 source: a "#version 120" line, then each kept line followed by "\n".
        /// For PI, ROOT and the other conditional shaders, the five-line #ifdef
        /// GL_FRAGMENT_PRECISION_HIGH block disappears. For ABSINTHE, LILITH and FLUID, the single
        /// "precision highp float;" line is dropped. All other lines keep their original
        /// indentation.
        /// </summary>
        public static string Prepare(string source) {
            StringBuilder body = new StringBuilder();
            body.Append("#version 120\n");
            // Normalising CRLF first means no '\r' is left on split lines, so the StartsWith tests
            // and the output line endings stay consistent.
            string[] lines = source.Replace("\r\n", "\n").Split('\n');
            bool skippingPrecisionBlock = false;
            foreach (string raw in lines) {
                string trimmed = raw.Trim();
                // Drops everything up to and including the first #endif, the #else branch too. A
                // nested #if inside that block would end the skip early; no shader here has one.
                if (skippingPrecisionBlock) {
                    if (trimmed.StartsWith("#endif")) skippingPrecisionBlock = false;
                    continue;
                }
                if (trimmed.StartsWith("#ifdef GL_FRAGMENT_PRECISION_HIGH")) {
                    skippingPrecisionBlock = true;
                    continue;
                }
                // Trimmed matching catches indented precision lines. Any remaining precision
                // statement is removed because desktop GLSL 1.20 has no precision qualifiers.
                if (trimmed.StartsWith("precision ")) continue;
                body.Append(raw);
                body.Append('\n');
            }
            return body.ToString();
        }

        /// <summary>
        /// Six rose rings in polar coordinates, with radius br·factor+amp·cos(k·a+phase). Gold
        /// rings use k 6, 11 and 16, cyan rings use k 8, 13 and 21, and neighbouring rings turn in
        /// opposite directions. br breathes between 0.282 and 0.318, and the outer halo ring sits
        /// at br·1.30. Each glow w/(|r−rc|+w) is 1 on the curve and 0.5 at distance w (0.0024),
        /// which keeps the lines thin. The vignette dims edges to no less than 0.7, and the final
        /// colour is clamped to 0..1.
        /// </summary>
        public const string PI = @"
    #ifdef GL_FRAGMENT_PRECISION_HIGH
    precision highp float;
    #else
    precision mediump float;
    #endif
    uniform vec2 uRes; uniform float uTime;
    // Eén ""rozetring"": rc = baseR + amp*cos(k*a + ph); dunne scherpe gloeilijn.
    float rose(float r, float a, float br, float amp, float k, float ph){
        float rc = br + amp * cos(k * a + ph);
        return 0.0024 / (abs(r - rc) + 0.0024);
    }
    void main(){
        vec2 uv = gl_FragCoord.xy / uRes.xy;
        float aspect = uRes.x / uRes.y;
        vec2 p = (uv - 0.5) * vec2(aspect, 1.0);
        p.y += 0.01; // net gecentreerd/iets lager -> onderkant met ademruimte, top licht in de header
        p /= 1.2;    // 20% groter, center blijft -> reikt dichter naar onder en iets hoger
        float t = uTime;
        float r = length(p);
        float a = atan(p.y, p.x);

        vec3 base = vec3(0.022, 0.028, 0.105);
        vec3 gold = vec3(1.0, 0.80, 0.34);
        vec3 cyan = vec3(0.32, 0.70, 1.0);
        vec3 col = base;

        float br = 0.30 + 0.018 * sin(t * 0.5);
        float g = 0.0, c = 0.0;
        g += rose(r, a, br * 0.52, 0.030,  6.0,  t * 0.34);
        g += rose(r, a, br * 0.78, 0.042, 11.0, -t * 0.27);
        g += rose(r, a, br * 1.02, 0.052, 16.0,  t * 0.21);
        c += rose(r, a, br * 0.65, 0.036,  8.0, -t * 0.40);
        c += rose(r, a, br * 0.90, 0.046, 13.0,  t * 0.30);
        c += rose(r, a, br * 1.14, 0.056, 21.0, -t * 0.19);
        col += gold * g * 0.5;
        col += cyan * c * 0.42;

        col += mix(gold, cyan, 0.5) * (0.0032 / (abs(r - br * 1.30) + 0.0032)) * 0.45;
        col += gold * (0.012 / (r + 0.012)) * 0.5 * (0.7 + 0.3 * sin(t * 2.0));

        float vig = smoothstep(1.25, 0.16, r);
        col *= mix(0.7, 1.0, vig);
        gl_FragColor = vec4(clamp(col, 0.0, 1.0), 1.0);
    }
";

        /// <summary>
        /// Logarithmic spiral arms. Bands follow constant lr·14±a·k, so moving outward along a
        /// fixed angle repeats the pattern at equal ratios of radius. Adding 0.0009 to r keeps
        /// log(r) finite at the centre pixel. Raising 0.5+0.5·sin to the power 9 narrows each arm.
        /// The vortex uses the same phase as s1 at the power 20, so it is a brighter, thinner core
        /// inside the teal arms.
        /// </summary>
        public const string ROOT = @"
    #ifdef GL_FRAGMENT_PRECISION_HIGH
    precision highp float;
    #else
    precision mediump float;
    #endif
    uniform vec2 uRes; uniform float uTime;
    float hash(vec2 p){ p = fract(p * vec2(123.34, 456.21)); p += dot(p, p + 45.32); return fract(p.x * p.y); }
    float noise(vec2 p){ vec2 i = floor(p), f = fract(p); vec2 u = f * f * (3.0 - 2.0 * f);
        float a = hash(i), b = hash(i + vec2(1,0)), c = hash(i + vec2(0,1)), d = hash(i + vec2(1,1));
        return mix(mix(a, b, u.x), mix(c, d, u.x), u.y); }
    float fbm(vec2 p){ float v = 0.0, a = 0.5; for (int i = 0; i < 5; i++){ v += a * noise(p); p = p * 2.0 + 1.3; a *= 0.5; } return v; }
    void main(){
        vec2 uv = gl_FragCoord.xy / uRes.xy;
        float aspect = uRes.x / uRes.y;
        vec2 p = (uv - 0.5) * vec2(aspect, 1.0);
        float t = uTime;
        float r = length(p) + 0.0009;
        float a = atan(p.y, p.x);
        float lr = log(r);

        // Rustig naar binnen stromende logaritmische spiraalarmen.
        float s1 = lr * 14.0 + a * 5.0 - t * 2.43;
        float s2 = lr * 14.0 - a * 3.0 + t * 1.71;
        // Scherpe, dunne filamenten i.p.v. zachte velden.
        float f1 = pow(0.5 + 0.5 * sin(s1), 9.0);
        float f2 = pow(0.5 + 0.5 * sin(s2), 9.0);
        float frac = fbm(p * 4.0 + t * 0.18);

        vec3 base = vec3(0.01, 0.05, 0.045);
        vec3 teal = vec3(0.15, 0.85, 0.70);
        vec3 lime = vec3(0.62, 1.0, 0.42);
        vec3 silver = vec3(0.85, 0.95, 1.0);
        vec3 col = base;
        col += teal * f1 * 0.5;
        col += lime * f2 * 0.5;
        // Felle, kraakheldere kern-vortexlijnen.
        float vortex = pow(0.5 + 0.5 * sin(lr * 14.0 + a * 5.0 - t * 2.43), 20.0);
        col += silver * vortex * 0.85;
        col += silver * (0.010 / (r + 0.010)) * 0.45;

        float vig = smoothstep(1.3, 0.12, r);
        col *= mix(0.5, 1.0, vig);
        gl_FragColor = vec4(clamp(col, 0.0, 1.0), 1.0);
    }
";

        /// <summary>
        /// Julia iteration z → z²+c, with c near (−0.712, 0.232) wobbling by at most 0.010, run for
        /// up to 38 steps. It stops once |z|² exceeds 9, and iter records the step index. Points
        /// that never escape keep iter 0, so the core term stays dark for them. trap is the closest
        /// approach of z to the circle of radius 0.58. edge = exp(−15·trap) gives 1 on that circle
        /// and about 0.22 at distance 0.1. The view zooms between 1.05 and 1.11 and pans slowly.
        /// </summary>
        public const string FRACTAL = @"
    #ifdef GL_FRAGMENT_PRECISION_HIGH
    precision highp float;
    #else
    precision mediump float;
    #endif
    uniform vec2 uRes; uniform float uTime;
    void main(){
        vec2 uv = gl_FragCoord.xy / uRes.xy;
        float aspect = uRes.x / uRes.y;
        vec2 p = (uv - 0.5) * vec2(aspect, 1.0);
        float t = uTime * 0.16;
        p *= 1.08 + 0.030 * sin(t * 1.0);
        p += vec2(-0.18 + 0.18 * sin(t * 0.45), 0.02 + 0.12 * cos(t * 0.38));

        vec2 z = p;
        float trap = 10.0;
        float iter = 0.0;
        for (int i = 0; i < 38; i++) {
            z = vec2(z.x*z.x - z.y*z.y, 2.0*z.x*z.y) + vec2(-0.712, 0.232) + 0.010 * vec2(sin(t * 1.6), cos(t * 1.2));
            trap = min(trap, abs(length(z) - 0.58));
            if (dot(z, z) > 9.0) { iter = float(i); break; }
        }

        float edge = exp(-trap * 15.0);
        float bands = pow(0.5 + 0.5 * sin(iter * 0.34 + t * 4.2), 4.0);
        float core = smoothstep(0.0, 38.0, iter);
        vec3 base = vec3(0.035, 0.008, 0.060);
        vec3 violet = vec3(0.42, 0.16, 1.0);
        vec3 rose = vec3(1.0, 0.18, 0.78);
        vec3 ice = vec3(0.42, 0.75, 1.0);
        vec3 col = base;
        col += mix(violet, rose, bands) * edge * 0.40;
        col += ice * pow(edge, 2.4) * 0.20;
        col += mix(violet, ice, 0.45) * smoothstep(0.0, 0.85, edge) * 0.055;
        col += rose * core * 0.055;
        float vignette = smoothstep(1.34, 0.12, length((uv - 0.5) * vec2(aspect, 1.0)));
        col *= mix(0.54, 1.0, vignette);
        gl_FragColor = vec4(clamp(col, 0.0, 1.0), 1.0);
    }
";

        /// <summary>
        /// Warped grid and curls. The grid is drawn on p offset by at most 0.10 along a swirl, with
        /// 8 cells per unit and lines fading to zero at 0.018 from the cell edge. The diagonal term
        /// is bright where its sine crosses zero. The node ring sits at radius 0.34±0.035. The
        /// final multiply by smoothstep(1.32, 0.12, r) goes fully dark at r 1.32, instead of
        /// keeping a minimum brightness as the other themes do.
        /// </summary>
        public const string VECTOR = @"
    #ifdef GL_FRAGMENT_PRECISION_HIGH
    precision highp float;
    #else
    precision mediump float;
    #endif
    uniform vec2 uRes; uniform float uTime;
    float line(float v, float width){ return 1.0 - smoothstep(0.0, width, abs(v)); }
    void main(){
        vec2 uv = gl_FragCoord.xy / uRes.xy;
        float aspect = uRes.x / uRes.y;
        vec2 p = (uv - 0.5) * vec2(aspect, 1.0);
        float t = uTime * 0.22;
        float r = length(p) + 0.001;
        float a = atan(p.y, p.x);

        vec2 q = p;
        float swirl = sin(a * 5.0 + r * 8.5 - t * 2.6);
        q += 0.10 * vec2(cos(swirl + t), sin(swirl - t));
        float gridA = line(fract(q.x * 8.0 + 0.5) - 0.5, 0.018);
        float gridB = line(fract(q.y * 8.0 + 0.5) - 0.5, 0.018);
        float diag = line(sin((q.x + q.y) * 16.0 - t * 3.0), 0.06);
        float curl = pow(0.5 + 0.5 * sin(a * 9.0 + r * 14.0 - t * 4.0), 12.0);
        float node = exp(-pow(abs(r - 0.34 - 0.035 * sin(t * 2.0)) * 22.0, 1.4));

        vec3 base = vec3(0.018, 0.021, 0.024);
        vec3 coral = vec3(1.0, 0.32, 0.25);
        vec3 blue = vec3(0.28, 0.74, 1.0);
        vec3 white = vec3(0.88, 0.98, 1.0);
        vec3 col = base;
        col += blue * (gridA + gridB) * 0.10;
        col += coral * diag * 0.15;
        col += mix(coral, blue, 0.45 + 0.35 * sin(t + a)) * curl * 0.52;
        col += white * node * 0.22;
        col *= smoothstep(1.32, 0.12, r);
        gl_FragColor = vec4(clamp(col, 0.0, 1.0), 1.0);
    }
";

        /// <summary>
        /// Knotted strands. The warp is scaled by smoothstep(0.05, calm, r), so it is zero within r
        /// 0.05 and full beyond calm, which is 0.41 to 0.51. Amber strands use k 3, 5 and 8, and
        /// teal strands use k 4, 7 and 11. The strand glow falls to half at distance w (0.0026)
        /// from its curve. Fog fills r below 0.58, and nodes appear only where rq is under 0.70.
        /// </summary>
        public const string TOPOLOGY = @"
    #ifdef GL_FRAGMENT_PRECISION_HIGH
    precision highp float;
    #else
    precision mediump float;
    #endif
    uniform vec2 uRes; uniform float uTime;
    float strand(float r, float a, float br, float amp, float k, float ph, float w){
        float rc = br + amp * cos(k * a + ph);
        return w / (abs(r - rc) + w);
    }
    void main(){
        vec2 uv = gl_FragCoord.xy / uRes.xy;
        float aspect = uRes.x / uRes.y;
        vec2 p = (uv - 0.5) * vec2(aspect, 1.0);
        float t = uTime;
        float tw = t * 0.22;
        float r = length(p) + 0.001;
        float a = atan(p.y, p.x);
        float warp = 0.13 * sin(a * 3.0 + tw * 2.0) + 0.07 * cos(a * 7.0 - tw * 1.4);
        // Binnenkant rustig houden, randen behouden hun vorm; kalmtezone ademt traag.
        float calm = 0.46 + 0.05 * sin(t * 0.25);
        warp *= smoothstep(0.05, calm, r);
        vec2 q = p + warp * vec2(cos(a + tw), sin(a - tw));
        float rq = length(q) + 0.001;
        float aq = atan(q.y, q.x);

        vec3 base = vec3(0.018, 0.022, 0.020);
        vec3 amber = vec3(0.97, 0.70, 0.26);
        vec3 teal = vec3(0.18, 0.86, 0.78);
        vec3 pearl = vec3(1.0, 0.96, 0.82);
        vec3 col = base;

        float br = 0.30 + 0.020 * sin(t * 0.4);
        float gA = 0.0, gT = 0.0;
        gA += strand(rq, aq, br * 0.56, 0.044,  3.0,  t * 0.30, 0.0026);
        gA += strand(rq, aq, br * 0.84, 0.058,  5.0, -t * 0.24, 0.0026);
        gA += strand(rq, aq, br * 1.10, 0.091,  8.0,  t * 0.18, 0.0026);
        gT += strand(rq, aq, br * 0.70, 0.050,  4.0, -t * 0.27, 0.0026);
        gT += strand(rq, aq, br * 0.97, 0.062,  7.0,  t * 0.21, 0.0026);
        gT += strand(rq, aq, br * 1.22, 0.096, 11.0, -t * 0.15, 0.0026);
        col += amber * gA * 0.46;
        col += teal * gT * 0.40;

        // Knoop-accent waar de strengen elkaar lijken te kruisen.
        col += mix(amber, teal, 0.5 + 0.5 * sin(aq * 2.0 - t * 0.25)) *
               strand(rq, aq, br * 1.38, 0.039, 2.0, t * 0.2, 0.0034) * 0.30;

        // Zachte, traag driftende mist in het centrum.
        float fogMask = smoothstep(0.58, 0.0, r);
        float fogTex = 0.55 + 0.25 * sin(a * 3.0 + t * 0.30) + 0.20 * sin(r * 7.0 - t * 0.45);
        col += mix(teal, pearl, 0.45) * fogMask * fogTex * 0.16;

        float nodes = pow(0.5 + 0.5 * sin(aq * 8.0 + rq * 16.0 + t * 0.9), 22.0) * smoothstep(0.70, 0.18, rq);
        col += pearl * nodes * 0.5;
        col += pearl * (0.010 / (r + 0.010)) * 0.4 * (0.7 + 0.3 * sin(t * 1.4));

        float vig = smoothstep(1.28, 0.14, r);
        col *= mix(0.65, 1.0, vig);
        gl_FragColor = vec4(clamp(col, 0.0, 1.0), 1.0);
    }
";

        /// <summary>
        /// Bent glowing grid. bend = 0.22/(0.20+|p|²) is 1.1 at the centre and 0.18 at |p| 1, and
        /// it shifts q along the perpendicular of p, so the grid turns most near the middle.
        /// glowGrid measures the distance d to the nearest integer, which is at most 0.5. With w
        /// 0.018 it gives 1 on a line and about 0.035 midway between lines. A corona ring sits at r
        /// 0.24.
        /// </summary>
        public const string TENSOR = @"
    #ifdef GL_FRAGMENT_PRECISION_HIGH
    precision highp float;
    #else
    precision mediump float;
    #endif
    uniform vec2 uRes; uniform float uTime;
    float glowGrid(float v, float w){
        float d = abs(fract(v + 0.5) - 0.5);
        return w / (d + w);
    }
    void main(){
        vec2 uv = gl_FragCoord.xy / uRes.xy;
        float aspect = uRes.x / uRes.y;
        vec2 p = (uv - 0.5) * vec2(aspect, 1.0);
        float t = uTime;
        float r = length(p) + 0.001;
        float bend = 0.22 / (0.20 + dot(p, p));
        vec2 q = p + bend * vec2(-p.y, p.x) * (0.24 + 0.09 * sin(t * 0.5 + r * 5.0));
        q += 0.05 * vec2(sin(p.y * 8.0 + t * 0.9), cos(p.x * 7.0 - t * 0.7));

        float gx = glowGrid(q.x * 7.0 + sin(q.y * 3.0 + t * 0.4), 0.018);
        float gy = glowGrid(q.y * 7.0 + cos(q.x * 3.0 - t * 0.4), 0.018);
        float diag1 = glowGrid((q.x + q.y) * 5.2 - t * 0.34, 0.015);
        float diag2 = glowGrid((q.x - q.y) * 5.2 + t * 0.28, 0.015);
        float pulse = pow(0.5 + 0.5 * sin(atan(q.y, q.x) * 6.0 + r * 12.0 - t * 0.9), 10.0);
        float core = 0.018 / (r + 0.018);
        float corona = 0.05 / (abs(r - 0.24) + 0.05);

        vec3 base = vec3(0.012, 0.016, 0.048);
        vec3 violet = vec3(0.60, 0.46, 1.0);
        vec3 ice = vec3(0.36, 0.90, 1.0);
        vec3 white = vec3(0.96, 0.98, 1.0);
        vec3 col = base;
        col += violet * (gx + gy) * 0.34;
        col += ice * (diag1 + diag2) * 0.26;
        col += mix(violet, ice, 0.55) * pulse * 0.46;
        col += white * core * 0.55 * (0.7 + 0.3 * sin(t * 1.1));
        col += mix(ice, violet, 0.5) * corona * 0.22;

        float vig = smoothstep(1.28, 0.12, r);
        col *= mix(0.55, 1.0, vig);
        gl_FragColor = vec4(clamp(col, 0.0, 1.0), 1.0);
    }
";

        /// <summary>
        /// Palette-driven fluid. Colour starts at uDark and blends toward uC1, uC2, uC4 and then
        /// uC3, each step weighted by the domain-warped fbm values q, r and f. Unlike the other
        /// themes, p is not centred on the screen. uLsd above 0.5 turns on hueShift, which rotates
        /// the colour around the grey axis (1,1,1)/√3 by an angle that changes with time, the warp
        /// and uv.y. Only that branch clamps the colour. The vignette uses uv without the aspect
        /// ratio, so its shape stretches with the screen.
        /// </summary>
        public const string FLUID = @"
    precision highp float;
    uniform vec2  uRes;
    uniform float uTime;
    uniform vec3  uDark;
    uniform vec3  uC1;
    uniform vec3  uC2;
    uniform vec3  uC3;
    uniform vec3  uC4;
    uniform float uLsd;

    float hash(vec2 p){
        p = fract(p * vec2(123.34, 456.21));
        p += dot(p, p + 45.32);
        return fract(p.x * p.y);
    }
    float noise(vec2 p){
        vec2 i = floor(p);
        vec2 f = fract(p);
        vec2 u = f * f * (3.0 - 2.0 * f);
        float a = hash(i);
        float b = hash(i + vec2(1.0, 0.0));
        float c = hash(i + vec2(0.0, 1.0));
        float d = hash(i + vec2(1.0, 1.0));
        return mix(mix(a, b, u.x), mix(c, d, u.x), u.y);
    }
    float fbm(vec2 p){
        float v = 0.0;
        float a = 0.5;
        for (int i = 0; i < 5; i++){
            v += a * noise(p);
            p = p * 2.02 + vec2(1.7, 9.2);
            a *= 0.5;
        }
        return v;
    }
    // Roteer de tint van een kleur (voor de LSD-variant).
    vec3 hueShift(vec3 col, float a){
        vec3 k = vec3(0.57735);
        float c = cos(a), s = sin(a);
        return col * c + cross(k, col) * s + k * dot(k, col) * (1.0 - c);
    }

    void main(){
        vec2 uv = gl_FragCoord.xy / uRes.xy;
        float aspect = uRes.x / uRes.y;
        vec2 p = vec2(uv.x * aspect, uv.y) * 2.3;
        float t = uTime * 0.09;

        // Domain warping: het veld vouwt traag over zichzelf -> vloeibaar.
        vec2 q = vec2(fbm(p + 0.5 * t),
                      fbm(p + vec2(5.2, 1.3) - 0.4 * t));
        vec2 r = vec2(fbm(p + 3.0 * q + vec2(1.7, 9.2) + 0.3 * t),
                      fbm(p + 3.0 * q + vec2(8.3, 2.8) - 0.25 * t));
        float f = fbm(p + 2.4 * r + 0.2 * t);

        vec3 col = uDark;
        col = mix(col, uC1, clamp(f * 1.5, 0.0, 1.0));
        col = mix(col, uC2, clamp(dot(q, vec2(0.7)), 0.0, 1.0));
        col = mix(col, uC4, clamp(r.x * 0.9, 0.0, 1.0));
        col = mix(col, uC3, clamp(pow(f, 2.5) * 1.3, 0.0, 1.0));

        // Glanzende aders -> moderne, ""natte"" sheen (in de heldere palet-kleur).
        float vein = pow(clamp(1.0 - abs(r.y - 0.55) * 2.6, 0.0, 1.0), 3.5);
        col += mix(uC3, vec3(1.0), 0.35) * vein * 0.22;

        // Diepte: donkerder in de dalen voor contrast.
        col *= 0.55 + 0.6 * f;

        // LSD-variant: tint draait door tijd + ruimte -> trippy vloeistof.
        if (uLsd > 0.5) {
            float a = uTime * 0.5 + (q.x + r.y) * 3.5 + uv.y * 2.0;
            col = hueShift(col, a);
            col = clamp(col * 1.18, 0.0, 1.0);
        }

        // Zachte vignet zodat de content centraal leesbaar blijft.
        float vig = smoothstep(1.35, 0.25, length(uv - vec2(0.5, 0.5)));
        col *= mix(0.62, 1.0, vig);

        gl_FragColor = vec4(col, 1.0);
    }
";
    }
}
