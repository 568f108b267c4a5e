/* Part of the stand-in for the native inference engine HAPI wraps (see engine.h).
 * Covers the engine's plain NET subset: parse (domains and classes) and write. Nodes: `node`,
 * `decision`, `utility`, `continuous node`, `function node`, `instance I : C (A = X; ...)`, with
 * label, position, states, subtype, state_values, temporal; `potential (N | P...) { data = (...); }`
 * (continuous: `normal (mean, variance)` per parent configuration); class blocks with inputs/outputs.
 * Left plain: no expressions, models or experience tables; other `name = value;` fields are skipped. */
#include "engine.h"
#include <stdlib.h>
#include <string.h>
#include <stdarg.h>
#include <stdint.h>
#include <ctype.h>
#include <setjmp.h>

enum { T_EOF, T_ID, T_STR, T_NUM, T_P };

typedef struct {
  const char *s; size_t i, line, tline;
  int t; char *tx; size_t cap; double num;
  h_error_handler_t eh; void *data;
  jmp_buf jb;
  h_domain *cur;                     /* network being built (freed on error) */
  h_cc *cc; h_get_class_t get_class; void *gc_data;
  h_domain **made; int nmade;        /* classes made by this parse */
} P;

static void perr(P *p, const char *fmt, ...) {
  char msg[512];
  va_list ap;
  va_start(ap, fmt);
  vsnprintf(msg, sizeof msg, fmt, ap);
  va_end(ap);
  if (p->eh) p->eh(p->tline, msg, p->data);
  longjmp(p->jb, 1);
}

static void put(P *p, size_t *k, char c) {
  if (*k + 2 > p->cap) { p->cap = p->cap * 2 + 64; p->tx = realloc(p->tx, p->cap); }
  p->tx[(*k)++] = c;
  p->tx[*k] = 0;
}

static void next(P *p) {
  const char *s = p->s;
  for (;;) {
    while (isspace((unsigned char)s[p->i])) { if (s[p->i] == '\n') p->line++; p->i++; }
    if (s[p->i] == '%' || (s[p->i] == '/' && s[p->i + 1] == '/'))
      while (s[p->i] && s[p->i] != '\n') p->i++;
    else break;
  }
  size_t k = 0;
  p->tline = p->line;
  put(p, &k, 0); k = 0;
  char c = s[p->i], c1 = c ? s[p->i + 1] : 0;
  if (!c) { p->t = T_EOF; return; }
  if (isalpha((unsigned char)c) || c == '_') {
    while (isalnum((unsigned char)s[p->i]) || s[p->i] == '_' || s[p->i] == '.') put(p, &k, s[p->i++]);
    p->t = T_ID;
  } else if (c == '"') {
    p->i++;
    while (s[p->i] && s[p->i] != '"') {
      if (s[p->i] == '\\' && s[p->i + 1]) p->i++;
      if (s[p->i] == '\n') p->line++;
      put(p, &k, s[p->i++]);
    }
    if (!s[p->i]) perr(p, "unterminated string");
    p->i++;
    p->t = T_STR;
  } else if (isdigit((unsigned char)c) || ((c == '-' || c == '+' || c == '.') &&
             (isdigit((unsigned char)c1) || (c1 == '.' && isdigit((unsigned char)s[p->i + 2]))))) {
    char *end;
    p->num = strtod(s + p->i, &end);
    while (s + p->i < end) put(p, &k, s[p->i++]);
    p->t = T_NUM;
  } else {
    if (!strchr("{}()=;:|,", c)) perr(p, "unexpected character '%c'", c);
    put(p, &k, s[p->i++]);
    p->t = T_P;
  }
}

static int is(P *p, char c) { return p->t == T_P && p->tx[0] == c; }
static int isid(P *p, const char *w) { return p->t == T_ID && !strcmp(p->tx, w); }
static void expect(P *p, char c) {
  if (!is(p, c)) perr(p, "expected '%c' but found '%s'", c, p->t == T_EOF ? "end of text" : p->tx);
  next(p);
}
static char *take(P *p, int type, const char *what) {
  if (p->t != type) perr(p, "expected %s but found '%s'", what, p->t == T_EOF ? "end of text" : p->tx);
  char *r = h_strdup(p->tx);
  next(p);
  return r;
}
static double number(P *p) {
  if (p->t != T_NUM) perr(p, "expected a number but found '%s'", p->tx);
  double v = p->num;
  next(p);
  return v;
}
static void skip_value(P *p) {
  for (int depth = 0; depth || !is(p, ';'); next(p)) {
    if (p->t == T_EOF) perr(p, "unexpected end of text");
    if (is(p, '(') || is(p, '{')) depth++;
    if (is(p, ')') || is(p, '}')) { if (!depth) perr(p, "unbalanced '%s'", p->tx); depth--; }
  }
}

typedef struct { int n; double *v; char **s; } LIST;
static void push_num(LIST *l, double v) { l->v = realloc(l->v, sizeof(double) * (l->n + 1)); l->v[l->n++] = v; }
static void push_str(LIST *l, char *s) { l->s = realloc(l->s, sizeof(char *) * (l->n + 1)); l->s[l->n++] = s; }

/* ( ... ) of numbers, or of strings (strings == 2: names too); nested parentheses only group;
 * `normal (m, v)` gives two numbers. */
static LIST list(P *p, int strings) {
  LIST l = {0, NULL, NULL};
  expect(p, '(');
  for (int depth = 1; depth;) {
    if (is(p, '(')) { depth++; next(p); }
    else if (is(p, ')')) { depth--; next(p); }
    else if (is(p, ',')) next(p);
    else if (strings) push_str(&l, take(p, p->t == T_ID && strings == 2 ? T_ID : T_STR, "a string"));
    else if (isid(p, "normal")) {
      next(p); expect(p, '(');
      push_num(&l, number(p));
      if (is(p, ',')) next(p);
      push_num(&l, number(p));
      expect(p, ')');
    } else push_num(&l, number(p));
  }
  return l;
}
static void list_free(LIST *l) {
  if (l->s) for (int i = 0; i < l->n; i++) free(l->s[i]);
  free(l->s); free(l->v);
}

static h_node *need_node(P *p, h_domain *d, const char *name) {
  h_node *n = dom_find(d, name);
  if (!n) perr(p, "unknown node '%s'", name);
  return n;
}

static h_node *new_named(P *p, h_domain *d, char *name, int cat, int kind) {
  if (dom_find(d, name)) perr(p, "node '%s' defined twice", name);
  h_node *n = node_new(d, cat, kind, H_SUB_LABEL);
  free(n->name);
  n->name = name;
  return n;
}

/* Attributes of a node block, then '}'. */
static void node_attrs(P *p, h_node *n) {
  LIST st = {0, NULL, NULL}, sv = {0, NULL, NULL};
  int has_states = 0;
  expect(p, '{');
  while (!is(p, '}')) {
    char *a = take(p, T_ID, "an attribute name");
    expect(p, '=');
    if (!strcmp(a, "label")) { free(n->label); n->label = take(p, T_STR, "a string"); }
    else if (!strcmp(a, "position")) {
      LIST l = list(p, 0);
      if (l.n != 2) perr(p, "position needs two numbers");
      n->x = (int)l.v[0]; n->y = (int)l.v[1];
      list_free(&l);
    } else if (!strcmp(a, "states")) { list_free(&st); st = list(p, 1); has_states = 1; }
    else if (!strcmp(a, "state_values")) { list_free(&sv); sv = list(p, 0); }
    else if (!strcmp(a, "subtype")) {
      char *v = take(p, T_ID, "a subtype");
      n->subtype = !strcmp(v, "number") ? H_SUB_NUMBER : !strcmp(v, "boolean") ? H_SUB_BOOLEAN :
                   !strcmp(v, "interval") ? H_SUB_INTERVAL : H_SUB_LABEL;
      free(v);
    } else if (!strcmp(a, "temporal")) {
      free(n->temporal_master_name);
      n->temporal_master_name = take(p, T_STR, "a node name");
    } else skip_value(p);
    free(a);
    expect(p, ';');
  }
  next(p);
  if (has_states) {
    if (!node_is_discrete(n) || n->category == H_CAT_UTILITY || st.n < 1) perr(p, "bad states of '%s'", n->name);
    node_set_states(n, st.n);
    for (int i = 0; i < st.n; i++) { n->states[i] = st.s[i]; st.s[i] = NULL; }
  }
  for (int i = 0; i < sv.n && i < n->nstates; i++) n->values[i] = sv.v[i];
  list_free(&st); list_free(&sv);
}

static void potential(P *p, h_domain *d) {
  next(p);
  expect(p, '(');
  char *name = take(p, T_ID, "a node name");
  h_node *n = need_node(p, d, name);
  free(name);
  if (is(p, '|')) {
    next(p);
    while (p->t == T_ID) {
      h_node *par = need_node(p, d, p->tx);
      if (node_add_parent(n, par)) perr(p, "bad parent '%s' of '%s'", p->tx, n->name);
      next(p);
    }
  }
  expect(p, ')');
  expect(p, '{');
  while (!is(p, '}')) {
    char *a = take(p, T_ID, "an attribute name");
    expect(p, '=');
    if (!strcmp(a, "data") && n->table) {
      LIST l = list(p, 0);
      h_table *t = n->table;
      int cont = n->kind == H_KIND_CONTINUOUS;
      if ((size_t)l.n != t->size * (cont ? 2 : 1))
        perr(p, "data of '%s' has %d numbers, expected %zu", n->name, l.n, t->size * (cont ? 2 : 1));
      for (size_t r = 0; r < t->size; r++) {
        if (cont) { t->mean[r] = l.v[2 * r]; t->cov[r] = l.v[2 * r + 1]; }
        else t->data[r] = l.v[r];
      }
      list_free(&l);
    } else skip_value(p);
    free(a);
    expect(p, ';');
  }
  next(p);
}

static h_domain *cc_find(h_cc *cc, const char *name) {
  for (int i = 0; cc && i < cc->nclasses; i++)
    if (cc->classes[i]->name && !strcmp(cc->classes[i]->name, name)) return cc->classes[i];
  return NULL;
}

static void instance(P *p, h_domain *d) {
  next(p);
  char *name = take(p, T_ID, "an instance name");
  expect(p, ':');
  char *cname = take(p, T_ID, "a class name");
  if (!p->cc) perr(p, "instance '%s' outside a class", name);
  h_domain *c = cc_find(p->cc, cname);
  if (!c && p->get_class) {
    p->get_class(cname, (void *)(intptr_t)p->cc->bp.index, p->gc_data);
    c = cc_find(p->cc, cname);
  }
  if (!c) perr(p, "unknown class '%s'", cname);
  free(cname);
  h_node *n = new_named(p, d, name, H_CAT_INSTANCE, H_KIND_OTHER);
  n->instance_of = c;
  expect(p, '(');
  while (!is(p, ')')) {
    if (is(p, ';') || is(p, ',')) { next(p); continue; }
    n->bind_input = realloc(n->bind_input, sizeof(char *) * (n->nbind + 1));
    n->bind_node = realloc(n->bind_node, sizeof(char *) * (n->nbind + 1));
    n->bind_input[n->nbind] = take(p, T_ID, "an input name");
    expect(p, '=');
    n->bind_node[n->nbind++] = take(p, T_ID, "a node name");
  }
  next(p);
  node_attrs(p, n);
}

static void mark(P *p, h_domain *d, LIST *l, int out) {
  for (int i = 0; i < l->n; i++) {
    h_node *n = need_node(p, d, l->s[i]);
    if (out) n->is_output = 1; else n->is_input = 1;
  }
}

/* Items of a network up to end of text (domain) or '}' (class). */
static void items(P *p, h_domain *d) {
  LIST in = {0, NULL, NULL}, out = {0, NULL, NULL};
  while (p->t != T_EOF && !is(p, '}')) {
    if (p->t != T_ID) perr(p, "unexpected '%s'", p->tx);
    if (isid(p, "net") && !d->is_class) {
      next(p);
      if (p->t == T_ID) next(p);
      expect(p, '{');
      while (!is(p, '}')) { free(take(p, T_ID, "an attribute name")); expect(p, '='); skip_value(p); expect(p, ';'); }
      next(p);
    } else if (isid(p, "potential")) potential(p, d);
    else if (isid(p, "instance")) instance(p, d);
    else if (isid(p, "node") || isid(p, "decision") || isid(p, "utility") || isid(p, "discrete") ||
             isid(p, "continuous") || isid(p, "function")) {
      int cat = isid(p, "decision") ? H_CAT_DECISION : isid(p, "utility") ? H_CAT_UTILITY :
                isid(p, "function") ? H_CAT_FUNCTION : H_CAT_CHANCE;
      int kind = isid(p, "continuous") ? H_KIND_CONTINUOUS : cat == H_CAT_UTILITY ? H_KIND_OTHER : H_KIND_DISCRETE;
      int prefix = isid(p, "discrete") || isid(p, "continuous") || isid(p, "function");
      next(p);
      if (prefix && isid(p, "node")) next(p);
      h_node *n = new_named(p, d, take(p, T_ID, "a node name"), cat, kind);
      node_attrs(p, n);
    } else if (d->is_class) {
      char *a = take(p, T_ID, "an attribute name");
      expect(p, '=');
      if (!strcmp(a, "inputs")) { list_free(&in); in = list(p, 2); }
      else if (!strcmp(a, "outputs")) { list_free(&out); out = list(p, 2); }
      else skip_value(p);
      free(a);
      expect(p, ';');
    } else perr(p, "unexpected '%s'", p->tx);
  }
  mark(p, d, &in, 0); mark(p, d, &out, 1);
  list_free(&in); list_free(&out);
  for (int i = 0; i < d->nnodes; i++) {
    h_node *n = d->nodes[i];
    if (n->temporal_master_name) n->temporal_master = need_node(p, d, n->temporal_master_name);
  }
}

static char *load(const char *text, char **owned) {
  *owned = read_file_or_null(text);
  return *owned ? *owned : (char *)text;
}

h_domain *net_parse_domain_text(const char *text, h_error_handler_t eh, void *data) {
  char *owned;
  P p = {0};
  p.s = load(text ? text : "", &owned); p.line = 1; p.eh = eh; p.data = data;
  if (setjmp(p.jb)) {
    if (p.cur) dom_free(p.cur);
    free(p.tx); free(owned);
    return h_fail_null(H_ERR_PARSE);
  }
  p.cur = dom_new(0);
  next(&p);
  items(&p, p.cur);
  if (p.t != T_EOF) perr(&p, "unexpected '%s'", p.tx);
  free(p.tx); free(owned);
  return p.cur;
}

int net_parse_classes_into(const char *text, h_cc *cc, h_get_class_t get_class, void *gc_data,
                           h_error_handler_t eh, void *data) {
  char *owned;
  P p = {0};
  p.s = load(text ? text : "", &owned); p.line = 1; p.eh = eh; p.data = data;
  p.cc = cc; p.get_class = get_class; p.gc_data = gc_data;
  if (setjmp(p.jb)) {
    for (int k = 0; k < p.nmade; k++) {
      int j = 0;
      for (int i = 0; i < cc->nclasses; i++) if (cc->classes[i] != p.made[k]) cc->classes[j++] = cc->classes[i];
      cc->nclasses = j;
      dom_free(p.made[k]);
    }
    free(p.made); free(p.tx); free(owned);
    return h_fail(H_ERR_PARSE);
  }
  next(&p);
  while (p.t != T_EOF) {
    if (!isid(&p, "class")) perr(&p, "expected 'class' but found '%s'", p.tx);
    next(&p);
    char *name = take(&p, T_ID, "a class name");
    if (cc_find(cc, name)) perr(&p, "class '%s' defined twice", name);
    h_domain *d = dom_new(1);
    d->name = name; d->cc = cc;
    cc->classes = realloc(cc->classes, sizeof(h_domain *) * (cc->nclasses + 1));
    cc->classes[cc->nclasses++] = d;
    p.made = realloc(p.made, sizeof(h_domain *) * (p.nmade + 1));
    p.made[p.nmade++] = d;
    expect(&p, '{');
    items(&p, d);
    expect(&p, '}');
  }
  free(p.made); free(p.tx); free(owned);
  return 0;
}

char *read_file_or_null(const char *name) {
  if (!name || !*name || strlen(name) > 4096 || strchr(name, '\n')) return NULL;
  FILE *f = fopen(name, "rb");
  if (!f) return NULL;
  size_t n = 0, cap = 4096;
  char *b = h_alloc(cap);
  for (size_t r; (r = fread(b + n, 1, cap - n - 1, f)) > 0;) {
    n += r;
    if (cap - n < 2) { cap *= 2; b = realloc(b, cap); }
  }
  int bad = ferror(f);
  fclose(f);
  if (bad) { free(b); return NULL; }
  b[n] = 0;
  return b;
}

/* ---------- writing ---------- */
typedef struct { char *s; size_t n, cap; } SB;
static void out(SB *b, const char *fmt, ...) {
  va_list ap;
  for (;;) {
    va_start(ap, fmt);
    int k = vsnprintf(b->s + b->n, b->cap - b->n, fmt, ap);
    va_end(ap);
    if ((size_t)k < b->cap - b->n) { b->n += k; return; }
    b->cap = b->cap * 2 + k + 64;
    b->s = realloc(b->s, b->cap);
  }
}
static void out_str(SB *b, const char *s) {
  out(b, "\"");
  for (; s && *s; s++) out(b, *s == '"' || *s == '\\' ? "\\%c" : "%c", *s);
  out(b, "\"");
}

static void write_node(SB *b, h_node *n) {
  if (n->category == H_CAT_INSTANCE) {
    out(b, "instance %s : %s (", n->name, n->instance_of ? n->instance_of->name : "?");
    for (int i = 0; i < n->nbind; i++) out(b, "%s%s = %s", i ? "; " : "", n->bind_input[i], n->bind_node[i]);
    out(b, ")\n{\n");
  } else {
    const char *kw = n->category == H_CAT_DECISION ? "decision" : n->category == H_CAT_UTILITY ? "utility" :
                     n->kind == H_KIND_CONTINUOUS ? "continuous node" :
                     n->category == H_CAT_FUNCTION ? "function node" : "node";
    out(b, "%s %s\n{\n", kw, n->name);
  }
  if (n->label) { out(b, "    label = "); out_str(b, n->label); out(b, ";\n"); }
  out(b, "    position = (%d %d);\n", n->x, n->y);
  if (n->nstates) {
    out(b, "    states = (");
    for (int i = 0; i < n->nstates; i++) { out(b, i ? " " : ""); out_str(b, n->states[i]); }
    out(b, ");\n");
    static const char *sub[] = {"label", "boolean", "number", "interval"};
    if (n->subtype > H_SUB_LABEL && n->subtype < H_SUB_ERROR) out(b, "    subtype = %s;\n", sub[n->subtype - H_SUB_LABEL]);
    if (n->subtype == H_SUB_NUMBER || n->subtype == H_SUB_INTERVAL) {
      out(b, "    state_values = (");
      for (int i = 0; i < n->nstates; i++) out(b, i ? " %.17g" : "%.17g", n->values[i]);
      out(b, ");\n");
    }
  }
  const char *tm = n->temporal_master ? n->temporal_master->name : n->temporal_master_name;
  if (tm) { out(b, "    temporal = "); out_str(b, tm); out(b, ";\n"); }
  out(b, "}\n\n");
}

static void write_potential(SB *b, h_node *n) {
  h_table *t = n->table;
  out(b, "potential (%s%s", n->name, n->npar ? " |" : "");
  for (int i = 0; i < n->npar; i++) out(b, " %s", n->parents[i]->name);
  out(b, ")\n{\n    data = (");
  size_t row = node_is_discrete(n) && n->category != H_CAT_UTILITY ? (size_t)n->nstates :
               n->kind == H_KIND_CONTINUOUS ? 1 : t->size + 1;
  for (size_t r = 0; r < t->size; r++) {
    if (r && r % row == 0) out(b, "\n\t    ");
    if (n->kind == H_KIND_CONTINUOUS) out(b, "%snormal (%.17g, %.17g)", r ? " " : "", t->mean[r], t->cov[r]);
    else out(b, r % row ? " %.17g" : "%.17g", t->data[r]);
  }
  out(b, ");\n}\n\n");
}

static void write_names(SB *b, h_domain *d, const char *what, int outputs) {
  out(b, "    %s = (", what);
  int k = 0;
  for (int i = 0; i < d->nnodes; i++)
    if (outputs ? d->nodes[i]->is_output : d->nodes[i]->is_input) out(b, k++ ? " %s" : "%s", d->nodes[i]->name);
  out(b, ");\n");
}

char *net_write(h_domain *d) {
  SB b = {NULL, 0, 0};
  if (d->is_class) {
    out(&b, "class %s\n{\n", d->name ? d->name : "C");
    write_names(&b, d, "inputs", 0);
    write_names(&b, d, "outputs", 1);
    out(&b, "\n");
  } else out(&b, "net\n{\n}\n\n");
  for (int i = 0; i < d->nnodes; i++) write_node(&b, d->nodes[i]);
  for (int i = 0; i < d->nnodes; i++) if (d->nodes[i]->table) write_potential(&b, d->nodes[i]);
  if (d->is_class) out(&b, "}\n");
  return b.s;
}

/* ---------- entry points ---------- */
int _h_string_is_net_description(const char *text) {
  H_BEGIN;
  if (!text) return 0;
  while (isspace((unsigned char)*text) || *text == '%') {
    if (*text == '%') while (*text && *text != '\n') text++;
    else text++;
  }
  static const char *w[] = {"net", "class", "node", "decision", "utility", "continuous", "discrete",
                            "function", "potential", NULL};
  for (int i = 0; w[i]; i++) {
    size_t k = strlen(w[i]);
    if (!strncmp(text, w[i], k) && !isalnum((unsigned char)text[k]) && text[k] != '_') return 1;
  }
  return 0;
}

h_domain *h_net_parse_domain(const char *text_or_file, h_error_handler_t eh, void *data) {
  H_BEGIN;
  if (!text_or_file) return h_fail_null(H_ERR_USAGE);
  return net_parse_domain_text(text_or_file, eh, data);
}
